// Every line the game logs while it is open (GA hits included).
using System;
using System.Text;
using UnityEngine;

sealed class Log : IDisposable
{
	readonly StringBuilder lines = new StringBuilder();
	public Log() { Host.LogWritten += Add; }
	void Add(string line) { lines.AppendLine(line); }
	public override string ToString() { return lines.ToString(); }
	public void Dispose() { Host.LogWritten -= Add; }
}
