/*
 * Serializable key-value pair whose key and value can be set after construction.
 */
using System;
[Serializable]
public class SerialKeyValuePair<K, V>{
	public SerialKeyValuePair(K Key, V Value){
		this.Key = Key;
		this.Value = Value;
	}
	public K Key {get;set;}
	public V Value {get;set;}
}
