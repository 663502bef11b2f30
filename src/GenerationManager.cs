/*
 * Holds the world generation state of one playthrough: the desert number (1 to 5, 0 before the
 * first desert), the current desert type and a per-game seed. Every random choice of the world
 * (plates, quest picks, shops, patrol targets, hidden items) comes from ReturnHash, so a game with
 * the same seed builds the same deserts again. A new game picks a new seed, a loaded game gets its
 * seed, number and type back from SaveFile.current.
 */
using System;
using UnityEngine;

public class GenerationManager : GameStatusListener
{
	public enum DesertType
	{
		SANDDESERT,
		SAVANNA,
		MOUNTAINS
	}

	private HashFunction hashFunction;

	/// <summary>
	/// GetScripts cannot be used here: the model is still being constructed when this runs.
	/// </summary>
	public GenerationManager(IGameMasterModel gameMasterModel)
	{
		SetupGameStatusListener(gameMasterModel);
		SetSeed(NewSeed());
	}

	public int CurrentDesertNumber { get; set; }

	public DesertType CurrentDesertType { get; set; }

	/// <summary>
	/// Stored by the save file so a continued game rebuilds the same deserts.
	/// </summary>
	public int Seed { get; private set; }

	public override void Reset()
	{
		CurrentDesertNumber = 0;
		CurrentDesertType = DesertType.SANDDESERT;
	}

	/// <summary>
	/// StartDesert increments the number right after this, so the first desert is 1.
	/// </summary>
	public override void SetupNewGame()
	{
		Reset();
		SetSeed(NewSeed());
	}

	public override void LoadGame()
	{
		SetSeed(SaveFile.current.Seed);
		CurrentDesertNumber = SaveFile.current.DesertNumber;
		CurrentDesertType = (DesertType)SaveFile.current.DesertType;
	}

	/// <summary>
	/// The same n gives the same value for as long as the seed stays the same.
	/// </summary>
	public uint ReturnHash(int n)
	{
		return hashFunction.GetHash(n);
	}

	/// <summary>
	/// Base water loss per second on the map; each desert is 0.05 harsher than the one before.
	/// </summary>
	public float CurrentWaterWastage()
	{
		return 0.2f + 0.05f * (CurrentDesertNumber - 1);
	}

	private void SetSeed(int seed)
	{
		Seed = seed;
		hashFunction = new XXHash(seed);
	}

	private static int NewSeed()
	{
		return (int)(DateTime.Now.Ticks & 0x7FFFFFFF);
	}
}
