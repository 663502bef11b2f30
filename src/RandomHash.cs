/*
 * A running source of random hashes: every call hashes the next value of a counter with a seed
 * taken when the game starts, so each call returns a new value.
 */
using System;

public static class RandomHash {

	private static HashFunction hashFunction = new XXHash(Environment.TickCount);
	private static int counter;

	public static uint Hash() {
		counter++;
		return hashFunction.GetHash(counter);
	}
}
