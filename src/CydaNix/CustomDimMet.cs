/*
 * Pairs a custom dimension or metric name with its slot index.
 */
using UnityEngine;
using CydaNix;

namespace CydaNix{
	public struct CustomDimMet{
		public string Key;
		public int Index;
		public CustomDimMet(string key, int index){
			Key = key;
			Index = index;
		}
	}	
}
