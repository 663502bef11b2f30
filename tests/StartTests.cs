/*
 * Checks that a fresh Scene reaches SPLASH with the item and quest databases loaded. It also
 * checks that Assertions.CheckAssertions runs each AssertionComponent on a GameObject once,
 * setting hasFailed only on the comparer whose constant disagrees with the property it reads.
 */
using UnityEngine;
using UnityTest;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesSplashWithDatabasesLoaded()
	{
		using (var scene = new Scene())
		{
			Assert.Equal(GameMasterModel.GameStates.SPLASH, scene.Model.GameState);
			// The item database must hold exactly 50 items, and quest 88 must have six outcomes.
			Assert.Equal(50, scene.Model.ItemDataBase.ItemList.Count);
			Assert.Equal(6, scene.Model.QuestDatabase.QuestByID(88).outcomes.Length);
		}
	}

	/// <summary>
	/// Gives the comparers a component property to read through the path "Flag.value".
	/// </summary>
	public class Flag : MonoBehaviour
	{
		public bool value;
	}

	[Fact]
	public void AssertionsCountChecksAndMarkFailures()
	{
		var go = new GameObject("Checked");
		go.AddComponent<Flag>().value = true;
		var passing = go.AddComponent<AssertionComponent>();
		// Flag.value is true, so this comparer (constant true) should pass and the next one
		// (constant false) should fail.
		passing.Action = new BoolComparer { go = go, thisPropertyPath = "Flag.value", compareToType = ComparerBase.CompareToType.CompareToConstantValue, constantValueGeneric = true };
		var failing = go.AddComponent<AssertionComponent>();
		failing.Action = new BoolComparer { go = go, thisPropertyPath = "Flag.value", compareToType = ComparerBase.CompareToType.CompareToConstantValue, constantValueGeneric = false };

		// One call checks both components on go, so each should report exactly one check.
		Assertions.CheckAssertions(go);

		Assert.Equal(1, passing.checksPerformed);
		Assert.False(passing.hasFailed);
		Assert.Equal(1, failing.checksPerformed);
		Assert.True(failing.hasFailed);
		Host.Clear();
	}
}
