// Cities and deportation: the walk into the city, shop, healer, glider repair, desert exits, the border patrol.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using States = GameMasterModel.GameStates;

public class CityTests
{
	const string City = "Canvas/CityView/";
	const string Shop = City + "ShopPanel/";

	/// <summary>A new game in desert 1, then cheat key C: the city after desert 1.</summary>
	static void NewCity(Scene s)
	{
		s.NewGame();
		s.Play("key C", "wait 1");
		Assert.Equal(States.CITY, s.Model.GameState);
	}

	static WaterManagerModel Water(Scene s) { return s.Model.StatsManager.WaterManager; }

	static bool On(string path) { return ScriptPlayer.Find(path).GetComponent<Button>().interactable; }

	static List<int> Ids(Inventory inventory) { return inventory.ItemsInInventory.Select(i => i.itemID).ToList(); }

	static CityView View() { return ScriptPlayer.Find("Canvas/CityView").GetComponent<CityView>(); }

	/// <summary>Walks the party to the object at path, with clouds, quest sites and harvester put away.</summary>
	static void WalkTo(Scene s, string path, States until)
	{
		Scene.PutAway(typeof(CloudMovement), typeof(DesertEventTrigger), typeof(MapHarverserDrone));
		s.WalkTo(ScriptPlayer.Find(path).transform, until);
	}

	[Fact]
	public void WalkingOntoTheEndPlateOpensTheCityWithAFreshShop()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			WalkTo(s, "Desert(Clone)/EndPlate" + (int)s.Model.GenerationManager.CurrentDesertType + "(Clone)/City", States.CITY);
			Assert.True(ScriptPlayer.Find(City + "MainPanel").activeSelf);
			Assert.Equal(1, s.Model.GenerationManager.CurrentDesertNumber);
			CityView view = View();
			// Four items from the hash and the base items; the exchanges are empty.
			Assert.Equal(4 + ValueSettings.SHOP_BASE_ITEMS.Length, view.shopInventory.ItemsInInventory.Count);
			Assert.Empty(view.shopExchangeInventory.ItemsInInventory);
			Assert.Empty(view.playerExchangeInventory.ItemsInInventory);
		}
	}

	[Fact]
	public void ShopTradesAcceptDeclineAndNeverLeaveNoWater()
	{
		using (var s = new Scene())
		{
			NewCity(s);
			CityView view = View();
			Inventory main = s.Model.StatsManager.InventoryManager.MainInventory;
			s.SetWater(50f);
			s.Play("click Canvas/CityView ButtonShowShop");
			Assert.False(view.acceptTradeButton.interactable);

			// Buy a bandage (10): the minus indicator, accept; water -10, the bandage moves to the main inventory.
			s.Play("drag " + Shop + "ShopInventory/Item_2 " + Shop + "ShopExchange");
			Assert.True(view.tradeMinusGameObject.activeSelf);
			Assert.True(view.acceptTradeButton.interactable && view.declineTradeButton.interactable);
			int stock = view.shopInventory.ItemsInInventory.Count;
			s.Play("click Canvas/CityView ButtonExchangeGoods");
			Assert.Equal(40f, Water(s).CurrentWater);
			// The shop's water bar follows: width from the maximum, value current/maximum.
			Assert.Equal(40f / Water(s).MaxWater, view.tradeWaterSlider.GetComponent<Slider>().value, 4);
			Assert.Equal(Water(s).MaxWater * 2f + 118f, view.tradeWaterSlider.GetComponent<RectTransform>().sizeDelta.x, 2);
			Assert.Equal(new List<int> { 2 }, Ids(main));
			Assert.Equal(stock, view.shopInventory.ItemsInInventory.Count);
			Assert.False(view.acceptTradeButton.interactable);

			// Offer the bandage for bread (both 10): balance 0, no indicator; decline returns both.
			s.Play("drag Canvas/InventoryScreen/MainPanel/MainInventory/Item_2 " + Shop + "PlayerExchange",
				"drag " + Shop + "ShopInventory/Item_3 " + Shop + "ShopExchange");
			Assert.False(view.tradeMinusGameObject.activeSelf || view.tradePlusGameObject.activeSelf);
			Assert.Empty(main.ItemsInInventory);
			s.Play("click Canvas/CityView ButtonDeclineShop");
			Assert.Equal(new List<int> { 2 }, Ids(main));
			Assert.Equal(stock, view.shopInventory.ItemsInInventory.Count);
			Assert.Contains(3, Ids(view.shopInventory));
			Assert.Equal(40f, Water(s).CurrentWater);

			// Sell the bandage alone: the plus indicator; accept gives +10 and the shop keeps nothing of it.
			s.Play("drag Canvas/InventoryScreen/MainPanel/MainInventory/Item_2 " + Shop + "PlayerExchange");
			Assert.True(view.tradePlusGameObject.activeSelf);
			s.Play("click Canvas/CityView ButtonExchangeGoods");
			Assert.Equal(50f, Water(s).CurrentWater);
			Assert.Empty(main.ItemsInInventory);

			// Offers that would leave no water keep accept off (decline stays on).
			s.SetWater(15f);
			float offered = 0f;
			while (Water(s).CurrentWater - offered > 0f)
			{
				Item item = view.shopInventory.ItemsInInventory.First(i => i.waterWorth > 0);
				offered += item.waterWorth;
				s.Play("drag " + Shop + "ShopInventory/Item_" + item.itemID + " " + Shop + "ShopExchange");
				Assert.Equal(Water(s).CurrentWater - offered > 0f, view.acceptTradeButton.interactable);
			}
			Assert.True(view.declineTradeButton.interactable);
		}
	}

	[Fact]
	public void HealerCuresWhatIsNeededAndAffordable()
	{
		using (var s = new Scene())
		{
			NewCity(s);
			HealthManagerModel amelia = s.Model.StatsManager.HealthAmelia;
			amelia.SetSickness(true);
			s.SetWater(50f);
			s.Play("click Canvas/CityView ButtonShowHealer");
			const string healer = City + "HealerPanel/";
			Assert.True(On(healer + "AntibioticsAmelia"));
			// Francisco is well, nobody has a fracture or lost health.
			foreach (string off in new[] { "AntibioticsFrancisco", "SurgeryFrancisco", "SurgeryAmelia", "SalveAmelia", "TransfusionAmelia" })
				Assert.False(On(healer + off), off);

			s.Play("click Canvas/CityView ButtonAntibiotica 1");
			Assert.False(amelia.IsSick);
			Assert.Equal(20f, Water(s).CurrentWater);
			Assert.False(On(healer + "AntibioticsAmelia"));

			// Francisco hurt, 20 water: salve (10) is offered, transfusion (60) is not affordable.
			s.Model.StatsManager.HealthFrancisco.ChangeCurrentHealth(-2);
			s.Play("click Canvas/CityView ButtonHideHealer", "click Canvas/CityView ButtonShowHealer");
			Assert.True(On(healer + "SalveFrancisco"));
			Assert.False(On(healer + "TransfusionFrancisco"));
		}
	}

	[Fact]
	public void RepairingTheGliderGivesThreeHealthForTenWater()
	{
		using (var s = new Scene())
		{
			NewCity(s);
			HealthManagerModel glider = s.Model.StatsManager.HealthGlider;
			s.SetWater(50f);
			Assert.False(View().repairButton.interactable);
			glider.ChangeCurrentHealth(-5);
			float health = glider.CurrentHealth;
			Assert.True(View().repairButton.interactable);
			s.Play("click Canvas/CityView ButtonRepairGlider");
			Assert.Equal(health + 3f, glider.CurrentHealth);
			Assert.Equal(40f, Water(s).CurrentWater);
			s.SetWater(10f);
			Assert.False(View().repairButton.interactable);
		}
	}

	[Fact]
	public void ADesertExitStartsTheNextDesertOfItsType()
	{
		using (var s = new Scene())
		{
			NewCity(s);
			s.Play("click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 1", "wait 2");
			Assert.Equal(States.MAP, s.Model.GameState);
			Assert.Equal(2, s.Model.GenerationManager.CurrentDesertNumber);
			GenerationManager.DesertType type = s.Model.CityManager.desertExits[1];
			Assert.Equal(type, s.Model.GenerationManager.CurrentDesertType);
			ScriptPlayer.Find("Desert(Clone)/EndPlate" + (int)type + "(Clone)/City");
		}
	}

	[Fact]
	public void CarriedShoesKeepTheirSpeedInTheNextDesertUntilTakenOffOrANewGame()
	{
		using (var s = new Scene())
		{
			s.NewGame();
			Inventory main = s.Model.StatsManager.InventoryManager.MainInventory;
			main.addItemToInventory(15);
			s.Play("key C", "wait 1", "click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 1", "wait 2", "tap 0 75", "wait 0.5");
			DesertPlayerMovement player = ScriptPlayer.Find("Desert(Clone)/Player").GetComponent<DesertPlayerMovement>();
			// Sandals: +10 % of the base 300.
			Assert.Equal(330f, player.speed);
			main.DeleteItemOfType(main.ItemsInInventory[0]);
			Assert.Equal(300f, player.speed);

			// Carried to the menu (Reset empties the backpack), a new game walks at the base speed.
			main.addItemToInventory(15);
			s.Play("click Canvas/DesertUI Pause", "wait 1");
			s.NewGame();
			s.Play("tap 0 75", "wait 0.5");
			Assert.Equal(300f, ScriptPlayer.Find("Desert(Clone)/Player").GetComponent<DesertPlayerMovement>().speed);
		}
	}

	[Fact]
	public void ExitsAndShopFollowTheSeedAndDesertNumber()
	{
		using (var s = new Scene())
		{
			NewCity(s);
			CityManagerModel city = s.Model.CityManager;
			var exits = city.desertExits.ToList();
			var shop = Ids(View().shopInventory);
			Assert.Equal(exits.Count, exits.Distinct().Count());
			city.PrepareCity(1);
			Assert.Equal(exits, city.desertExits);
			Assert.Equal(shop, Ids(View().shopInventory));
			city.LoadCity(1);
			Assert.Equal(exits, city.desertExits);
		}
	}

	[Fact]
	public void BorderPatrolDeportsBackToTheSameCityAndDesert()
	{
		using (var s = new Scene())
		{
			NewCity(s);
			CityView view = View();
			s.Play("click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 0", "wait 2");
			List<int> shop = Ids(view.shopInventory);
			List<GameObject> clouds = GameObject.FindGameObjectsWithTag("Cloud").ToList();
			Assert.NotEmpty(clouds);

			// At the end of its path, facing its next target, the patrol asks for that target once and waits for the path.
			BorderPatrolView patrol = ScriptPlayer.Find("Desert(Clone)/BorderPatrol(Clone)").GetComponent<BorderPatrolView>();
			for (int i = 0; i < 500 && patrol.path == null; i++) // a first turn in place takes up to 7 s
				s.Play("wait 0.02");
			Vector3 next = patrol.Model.CalculateNextTarget();
			BorderPatrolModel.hashNumber -= 2;
			patrol.transform.LookAt(new Vector3(next.x, patrol.transform.position.y, next.z));
			patrol.currentWaypoint = patrol.path.vectorPath.Count;
			int targets = BorderPatrolModel.hashNumber;
			s.Play("wait 0.2");
			Assert.Equal(targets + 2, BorderPatrolModel.hashNumber);

			WalkTo(s, "Desert(Clone)/BorderPatrol(Clone)", States.DEPORTATION);
			Assert.True(ScriptPlayer.Find("Canvas/DeportationScreen").activeSelf);
			s.Play("click Canvas/DeportationScreen ButtonDeportation", "wait 2");
			Assert.Equal(States.CITY, s.Model.GameState);
			Assert.Equal(shop, Ids(view.shopInventory));

			clouds.ForEach(c => c.SetActive(true));
			s.Play("click Canvas/CityView ButtonCityExits", "click Canvas/CityView ButtonDesert 0", "wait 2");
			Assert.Equal(States.MAP, s.Model.GameState);
			Assert.Equal(2, s.Model.GenerationManager.CurrentDesertNumber);
			Assert.Equal(ValueSettings.PLAYER_START_POSITION, ScriptPlayer.Find("Desert(Clone)/Player").transform.position);
			GameObject[] now = GameObject.FindGameObjectsWithTag("Cloud");
			Assert.NotEmpty(now);
			Assert.Empty(now.Intersect(clouds));
		}
	}
}
