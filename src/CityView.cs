/*
 * Runs the city screen, where the player trades items for water, repairs the glider, treats
 * Francisco and Amelia and picks the next desert. Entering the CITY state captures both health
 * models, starts the ambient sound timer and calls Show. Show subscribes to inventory, water and
 * glider events so the trade balance and button states refresh themselves, and Hide removes the
 * same handlers. Every panel switch goes through ShowPanel, which first returns any pending trade
 * items to their owners and then recomputes the trade, healer and repair buttons. Water is the
 * only currency, and every action spends or earns it through WaterManager.ChangeCurrentWater.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CityView : Interface {
	//Panels
	public GameObject mainPanel;
	public GameObject shopPanel;
	public GameObject healerPanel;
	public GameObject desertPanel;

	public Inventory shopInventory;
	public Inventory shopExchangeInventory;
	public Inventory playerExchangeInventory;

	/// <summary>
	/// Water the player would hold if the pending trade were accepted, that is current water plus
	/// waterBalance; only the trade slider width uses it.
	/// </summary>
	private float waterSaldo;
	/// <summary>
	/// Net water of the pending trade: the worth of the player's offered items minus the worth of
	/// the shop's offered items, so a negative value means the player pays.
	/// </summary>
	private float waterBalance;
	public Button acceptTradeButton;
	public Button declineTradeButton;

	public Button repairButton;

	public InventoryScreen inventoryScreen;
	public Text repairGliderText;
	public HealthSlider repairGliderHealth;

	public RectTransform tradeMinusRect;
	public RectTransform tradePlusRect;

	public GameObject tradeMinusGameObject;
	public GameObject tradePlusGameObject;

	public WaterSlider tradeWaterSlider;

	private HealthManagerModel franciscoHealth;
	private HealthManagerModel ameliaHealth;
	public Button[] AntibioticaButtons;
	public Button[] SurgeryButtons;
	public Button[] SalveButtons;
	public Button[] TransfusionButtons;
	public Text AntibioticaText;
	public Text SurgeryText;
	public Text SalveText;
	public Text TransfusionText;

	public WaterSlider healerWaterSlider;

	//The desert rings and the desert point
	public RectTransform[] desertRings;
	public RectTransform desertPoint;

	public GameObject[] desertObjects;
	public Sprite[] desertSprites;
	public Image[] desertImages;

	public AudioClip positiveWater;
	public AudioClip negativeWater;
	public AudioClip[] randomSounds;

	public CityManagerModel CityManager {get;private set;}
	
	public override void OnEnable() {
		base.OnEnable();
		// A new city manager is created every time this component is enabled, replacing any model
		// set earlier through SetModel.
		CityManager = gameMasterModel.CreateCityManager(this);
	}


    //Game States
    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.CITY)
        {
			// Both health models must be captured before Show, because Show reaches
			// CheckHealerButtons through ShowPanel and that reads them.
			franciscoHealth = gameMasterModel.StatsManager.HealthFrancisco;
			ameliaHealth = gameMasterModel.StatsManager.HealthAmelia;

			// On the first call no clip is queued yet, so nothing plays; the call only picks a
			// clip and a time 10 to 20 seconds ahead.
			SetSoundTime();
			isActive = true;

			Show();
        }
        else
        {
            if (isActive)
            {
				isActive = false;
            }
            Hide();
        }
    }
	
	private bool isActive;
	private AudioClip nextSound;
	private float nextSoundTime;
	public void Update()
	{
		// Each time the timer passes, SetSoundTime plays the clip queued on the previous call and
		// queues another, so ambient sounds come at random 10 to 20 second gaps while the city is
		// active.
		if(isActive && Time.time > nextSoundTime)
		{
			SetSoundTime();
		}
	}
	private void SetSoundTime()
	{
		if(nextSound != null)
			AudioManagerModel.Current.Play(nextSound, transform, AudioManagerModel.AudioType.SFX2D);
		nextSound = randomSounds[Random.Range(0, randomSounds.Length)];
		nextSoundTime = Time.time + Random.Range(10.0f, 20.0f);
	}
	
    public override void Show()
    {
        base.Show();
        ShowPanel(mainPanel);
		SetDesertMap();
		SetHealerPrices();

		// Every handler added here is removed in Hide; adding them again without a Hide in between
		// would make each one run twice per event.
		shopExchangeInventory.InventoryChanged += CalculateWaterSaldo;
		playerExchangeInventory.InventoryChanged += CalculateWaterSaldo;

		gameMasterModel.StatsManager.WaterManager.OnWaterChanged += CalculateRepairButton;
		gameMasterModel.StatsManager.HealthGlider.OnHealthChanged += CalculateRepairButton;
		gameMasterModel.StatsManager.WaterManager.OnWaterChanged += CalculateWaterSaldo;
		repairGliderHealth.SetupListener(gameMasterModel.StatsManager.HealthGlider);
    }

    public override void Hide()
    {
        base.Hide();

		shopExchangeInventory.InventoryChanged -= CalculateWaterSaldo;
		playerExchangeInventory.InventoryChanged -= CalculateWaterSaldo;
		repairGliderHealth.TeardownListener();

		if(gameMasterModel.StatsManager.WaterManager != null)
		{
			gameMasterModel.StatsManager.WaterManager.OnWaterChanged -= CalculateRepairButton;
			gameMasterModel.StatsManager.HealthGlider.OnHealthChanged -= CalculateRepairButton;
			gameMasterModel.StatsManager.WaterManager.OnWaterChanged -= CalculateWaterSaldo;
		}
    }

	/// <summary>
	/// Resets important stuff just before the CityScreen is loaded.
	/// </summary>
	public void Reset()
	{
		ResetInventory();
	}

	public void SetModel(CityManagerModel cmm)
	{
		CityManager = cmm;
	}

	/// <summary>
	/// Generates four new items for the shop to sell.
	/// </summary>
	public List<int> GenerateShopItems(int desertNumber)
	{
		//First we delete any items that where already in the inventories.
		shopInventory.deleteAllItems();
		shopExchangeInventory.deleteAllItems();

		// The first list here contains the ItemID's
		List<int> itemsInShop = new List<int>();
		// Each desert gets four consecutive hash seeds: desert 1 uses 155 to 158 and desert 2 uses
		// 159 to 162, so cities after different deserts draw different items.
		for(var i = 0; i < 4; i++)
		{
			//The desert number is used as an extra seed to make sure we does not generate the same amount of items per city.
			var hash = gameMasterModel.GenerationManager.ReturnHash(155 + 4 * (desertNumber - 1) + i);
			// Scales hash % 1000 (0 to 999) onto item IDs starting at 1; with 21 items in the
			// database and hash % 1000 = 500, the ID is round(20 / 1000 * 500) + 1 = 11.
			var toAdd = Mathf.RoundToInt((gameMasterModel.ItemDataBase.ItemList.Count -1) / 1000f * (hash % 1000u))+1;
			itemsInShop.Add(toAdd);
			shopInventory.addItemToInventory(toAdd);
		}

		// This small script adds the basic items to the shop
		foreach(int i in ValueSettings.SHOP_BASE_ITEMS)
		{
			shopInventory.addItemToInventory(i);
		}
				

		// Only the four random IDs are returned, duplicates included; the base items added above
		// are not in the list.
		return itemsInShop;
	}

	public void ShopSoftReset()
	{
		// Shop-offered items go back to the shop stock and player-offered items go back to the
		// main inventory. Both exchange inventories are then emptied and the balance recomputed,
		// so abandoning a trade neither loses nor gains anything.
		foreach(Item item in shopExchangeInventory.ItemsInInventory)
		{
			shopInventory.addItemToInventory(item.itemID);
		}
		shopExchangeInventory.deleteAllItems();

		foreach(Item item in playerExchangeInventory.ItemsInInventory)
		{
			gameMasterModel.StatsManager.InventoryManager.MainInventory.addItemToInventory(item.itemID);
		}

		playerExchangeInventory.deleteAllItems();

		CalculateWaterSaldo();
	}

	public void LoadShop(List<KeyValuePair<int, int>> items)
	{
		foreach(KeyValuePair<int,int> item in items)
		{
			shopInventory.addItemToInventory(item.Value, item.Key);
		}
	}

	//Panel button functions
	public void ShowPanel(GameObject newPanel)
	{
		// Switching panels always abandons a pending trade, so items left in the exchange slots
		// are returned before another panel opens.
		ShopSoftReset();
		mainPanel.SetActive(false);
		shopPanel.SetActive(false);
		healerPanel.SetActive(false);
		desertPanel.SetActive(false);

		newPanel.SetActive(true);
		// Buttons are refreshed after the panel is shown so they reflect the water held at that
		// moment.
		CheckHealerButtons();
		SetShopGraphics();
		CalculateRepairButton();
	}

	public void ButtonCityExits()
	{
		// During a deportation only the first slot is shown, offering the current desert type
		// again. Otherwise each slot shows the desert type of the matching CityManager exit, so
		// desertObjects must be at least as long as desertImages.
		if(gameMasterModel.IsDeportation)
		{
			foreach (GameObject panelView in desertObjects)
			{
				panelView.SetActive(false);
			}
			desertObjects[0].SetActive(true);
			// The desert type enum is used directly as an index into desertSprites.
			desertImages[0].sprite = desertSprites[(int)gameMasterModel.GenerationManager.CurrentDesertType];

		}else{
			for(int i = 0; i < desertImages.Length; i++)
			{
				desertObjects[i].SetActive(true);
				desertImages[i].sprite = desertSprites[(int)(CityManager.desertExits[i])];
			}
		}
		ShowPanel(desertPanel);
	}

	public void ButtonDesert(int desertNumber)
	{
		// StartDesert is registered as the fade callback and desertNumber is handed to the fade
		// with it, so the desert starts only through that callback.
		SetIntDelegate(StartDesert);
		FadeAndChangeState(false, desertNumber);
	}

	public void ButtonShowShop()
	{
		ShowPanel(shopPanel);
		// The water slider follows the water manager only while the shop is open; ButtonHideShop
		// tears it down.
		tradeWaterSlider.SetupListener(gameMasterModel.StatsManager.WaterManager);

		inventoryScreen.ShowMainInventoryExtern(true);
	}

	public void ButtonShowHealer()
	{
		ShowPanel(healerPanel);
		healerWaterSlider.SetupListener(gameMasterModel.StatsManager.WaterManager);

		inventoryScreen.ShowHealthInventoryExtern(true);
	}

	//We want to close some views in it's hide order, otherwise we get a memory error.  Yeah, this making it look like we 
	//got a bug with the inventory, but no.  It's just for a bit cleaner game.
	public void ButtonHideShop()
	{
		inventoryScreen.HideFromExtern();
		tradeWaterSlider.TeardownListener();
		ShowPanel(mainPanel);
	}

	public void ButtonHideHealer()
	{
		ShowPanel(mainPanel);
		healerWaterSlider.TeardownListener();
		inventoryScreen.HideFromExtern();
	}

	/// <summary>
	/// Resets all parameters of the merchant panel.
	/// </summary>
	public void ButtonDeclineShop()
	{
		ShopSoftReset();
	}

	public void ButtonExchangeGoods()
	{
		// Every item the player offered is always sold, and its worth is counted before any shop
		// item is paid for.
		float balance = 0;
		foreach(Item playerGoods in playerExchangeInventory.ItemsInInventory)
		{
			balance += playerGoods.waterWorth;
		}

		playerExchangeInventory.deleteAllItems();

		Inventory playerInventory = gameMasterModel.StatsManager.InventoryManager.MainInventory;
		// The loop runs from the end because items are removed from the list while it is walked.
		// Shop items that don't fit in the main inventory are neither paid for nor received, and
		// ShopSoftReset below returns them to the shop stock. Example: the player offers 15, the
		// shop offers items worth 20 and then 10, and there is room for one; the last item (10) is
		// taken, the balance is 5 and the other item goes back.
		for (int shopInvIndex = shopExchangeInventory.ItemsInInventory.Count - 1; shopInvIndex >= 0; shopInvIndex--)
		{
			Item shopGoods = shopExchangeInventory.ItemsInInventory[shopInvIndex];
			if(playerInventory.HasFreeSpace())
			{
				balance -= shopGoods.waterWorth;
				playerInventory.addItemToInventory(shopGoods.itemID);
				shopExchangeInventory.DeleteItemOfType(shopGoods);
			}
		}

		// The balance may be negative here. Accept is only enabled when current water plus the
		// full balance stays above zero, and skipped shop items only raise the balance.
		gameMasterModel.StatsManager.WaterManager.ChangeCurrentWater(balance);

		// A balance of exactly zero plays the negative sound.
		if(balance > 0)
			AudioManagerModel.Current.Play(positiveWater, Vector3.zero, AudioManagerModel.AudioType.SFX2D);
		else
			AudioManagerModel.Current.Play(negativeWater, Vector3.zero, AudioManagerModel.AudioType.SFX2D);

		ShopSoftReset();


	}
	
	public void ButtonRepairGlider()
	{
		// Spends 10 water for 3 glider health; CalculateRepairButton enables this only while water
		// stays above zero after paying and the glider is below max.
		gameMasterModel.StatsManager.WaterManager.ChangeCurrentWater(-10);
		gameMasterModel.StatsManager.HealthGlider.ChangeCurrentHealth(3);
	}

	public void ButtonAntibiotica(int target)
	{
		// Target 0 is Francisco and any other value is Amelia; the other treatment buttons use the
		// same mapping, as do indexes 0 and 1 of each button array.
		if(target == 0)
			UseAntibiotica(franciscoHealth);
		else
			UseAntibiotica(ameliaHealth);
	}

	public void ButtonSurgery(int target)
	{
		if(target == 0)
			DoSurgery(franciscoHealth);
		else
			DoSurgery(ameliaHealth);
	}

	public void ButtonSalve(int target)
	{
		if(target == 0)
			UseSalve(franciscoHealth);
		else
			UseSalve(ameliaHealth);
	}

	public void ButtonTransfusion(int target)
	{
		if(target == 0)
			DoTransfusion(franciscoHealth);
		else
			DoTransfusion(ameliaHealth);
	}
	
	/// <summary>
	/// Deletes all items of all three inventories.
	/// </summary>
	private void ResetInventory()
	{
		shopInventory.deleteAllItems();
		shopExchangeInventory.deleteAllItems();
		playerExchangeInventory.deleteAllItems();
	}

	private void CalculateRepairButton()
	{
		// Example: with 12 water the check gives 2 > 0, so repair is enabled if the glider is
		// damaged; with 10 water it is disabled.
		if(gameMasterModel.StatsManager.WaterManager.CurrentWater - 10f <= 0f || gameMasterModel.StatsManager.HealthGlider.CurrentHealth >= gameMasterModel.StatsManager.HealthGlider.MaxHealth)
			repairButton.interactable = false;
		else repairButton.interactable = true;

	}

	public void CalculateWaterSaldo()
	{
		// Example: with 50 water, the shop offering an item worth 20 and the player one worth 5,
		// the balance is -15 and the saldo 35.
		waterSaldo = gameMasterModel.StatsManager.WaterManager.CurrentWater;
		waterBalance = 0;

		foreach(Item item in shopExchangeInventory.ItemsInInventory)
			waterBalance -= item.waterWorth;

		foreach(Item item in playerExchangeInventory.ItemsInInventory)
			waterBalance += item.waterWorth;


		waterSaldo += waterBalance;

		SetShopGraphics();
	}

	private void SetShopGraphics()
	{
		// Both trade buttons stay off while nothing is offered; accept is also off when the trade
		// would leave zero or less water.
		if(shopExchangeInventory.ItemsInInventory.Count <= 0 && playerExchangeInventory.ItemsInInventory.Count <= 0)
		{
			acceptTradeButton.interactable = false;
			declineTradeButton.interactable = false;
		}
			
		else{
			acceptTradeButton.interactable = true;
			declineTradeButton.interactable = true;

			if(gameMasterModel.StatsManager.WaterManager.CurrentWater + waterBalance <= 0)
				acceptTradeButton.interactable = false;
			else acceptTradeButton.interactable = true;
		}

		// Only one of the plus and minus indicators is shown, chosen by the sign of the balance.
		// It is sized from the resulting water rather than from the balance.
		if(waterBalance == 0)
		{
			tradePlusGameObject.SetActive(false);
			tradeMinusGameObject.SetActive(false);
		}
		else if(waterBalance < 0)
		{
			tradeMinusGameObject.SetActive(true);
			SetAddSliderWidth(tradeMinusRect);
			tradePlusGameObject.SetActive(false);
		}
		else
		{
			tradeMinusGameObject.SetActive(false);
			tradePlusGameObject.SetActive(true);
			SetAddSliderWidth(tradePlusRect);
		}

		repairGliderText.text = UIUnitConverter.Liter(10);
	}



	/// <summary>
	/// This function calculates the width of the slider 
	/// that says how much water a player will gain or loose in a trade.
	/// </summary>
	/// <param name="rectTrans">The RectTransform of the slider.</param>
	private void SetAddSliderWidth(RectTransform rectTrans)
	{
		// Example with MaxWater 100: maxWidth is 318, a saldo of 50 gives 318 / 100 * 50 = 159,
		// and any saldo above 100 is capped at the full 318.
		float maxWidth = (gameMasterModel.StatsManager.WaterManager.MaxWater * 2 + 118); //Max possible global width
		float endState = Mathf.Min(waterSaldo, gameMasterModel.StatsManager.WaterManager.MaxWater);
		float sliderWidth = maxWidth / gameMasterModel.StatsManager.WaterManager.MaxWater * endState;
		rectTrans.sizeDelta = new Vector2(sliderWidth, rectTrans.sizeDelta.y);	
	}

	/// <summary>
	/// Each treatment applies its effect, subtracts its cost and then refreshes all healer buttons,
	/// because the new water level can disable treatments for both travellers.
	/// </summary>
	private void UseAntibiotica(HealthManagerModel target)
	{
		target.SetSickness(false);
		gameMasterModel.StatsManager.WaterManager.ChangeCurrentWater(-30);
		CheckHealerButtons();
	}

	private void DoSurgery(HealthManagerModel target)
	{
		target.SetFracture(false);
		gameMasterModel.StatsManager.WaterManager.ChangeCurrentWater(-20);
		CheckHealerButtons();
	}

	private void UseSalve(HealthManagerModel target)
	{
		target.ChangeCurrentHealth(1);
		gameMasterModel.StatsManager.WaterManager.ChangeCurrentWater(-10);
		CheckHealerButtons();
	}

	private void DoTransfusion(HealthManagerModel target)
	{
		target.ChangeCurrentHealth(float.PositiveInfinity);
		gameMasterModel.StatsManager.WaterManager.ChangeCurrentWater(-60);
		CheckHealerButtons();
	}

	private void CheckHealerButtons()
	{
		CheckAntibiotika();
		CheckSurgery();
		CheckSalve();
		CheckTransfusion();
	}

	private void SetHealerPrices()
	{
		AntibioticaText.text = UIUnitConverter.Liter(30);
		SurgeryText.text = UIUnitConverter.Liter(20);
		SalveText.text = UIUnitConverter.Liter(10);
		TransfusionText.text = UIUnitConverter.Liter(60);
	}

	private void CheckAntibiotika()
	{
		
		// Every treatment needs strictly more water than its cost, so with exactly 30 water
		// antibiotics are unavailable. When affordable, each button is enabled only for a
		// traveller who is sick.
		if(gameMasterModel.StatsManager.WaterManager.CurrentWater <= 30)
		{
			foreach(Button button in AntibioticaButtons)
				button.interactable = false;
			
		}else{
			if(franciscoHealth.IsSick)
				AntibioticaButtons[0].interactable = true;
			else
				AntibioticaButtons[0].interactable = false;
			if(ameliaHealth.IsSick)
				AntibioticaButtons[1].interactable = true;
			else
				AntibioticaButtons[1].interactable = false;
		}
	}

	private void CheckSurgery()
	{
		if(gameMasterModel.StatsManager.WaterManager.CurrentWater <= 20)
		{
			foreach(Button button in SurgeryButtons)
				button.interactable = false;
			
		}else{
			if(franciscoHealth.HasFracture)
				SurgeryButtons[0].interactable = true;
			else
				SurgeryButtons[0].interactable = false;
			if(ameliaHealth.HasFracture)
				SurgeryButtons[1].interactable = true;
			else
				SurgeryButtons[1].interactable = false;
		}
	}

	private void CheckSalve()
	{
		if(gameMasterModel.StatsManager.WaterManager.CurrentWater <= 10)
		{
			foreach(Button button in SalveButtons)
				button.interactable = false;
			
		}else{
			// Salve, and transfusion below, are offered only to travellers under max health.
			if(franciscoHealth.CurrentHealth < franciscoHealth.MaxHealth)
				SalveButtons[0].interactable = true;
			else
				SalveButtons[0].interactable = false;
			if(ameliaHealth.CurrentHealth < ameliaHealth.MaxHealth)
				SalveButtons[1].interactable = true;
			else
				SalveButtons[1].interactable = false;
		}
	}

	private void CheckTransfusion()
	{
		if(gameMasterModel.StatsManager.WaterManager.CurrentWater <= 60)
		{
			foreach(Button button in TransfusionButtons)
				button.interactable = false;
			
		}else{
			if(franciscoHealth.CurrentHealth < franciscoHealth.MaxHealth)
				TransfusionButtons[0].interactable = true;
			else
				TransfusionButtons[0].interactable = false;
			if(ameliaHealth.CurrentHealth < ameliaHealth.MaxHealth)
				TransfusionButtons[1].interactable = true;
			else
				TransfusionButtons[1].interactable = false;
		}
	}

	private void SetDesertMap()
	{
		//Sets the desert point as the child of the approriate desert ring and sets it's gameobject in
		//the middle of that parent.
		desertPoint.SetParent(desertRings[gameMasterModel.GenerationManager.CurrentDesertNumber - 1]);
		desertPoint.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Starts the desert.
	/// </summary>
	/// <param name="desertNumber">The button pressed</param>
	private void StartDesert(int desertNumber)
	{	
		// The shop stock is recorded in the save file before the desert begins; desertNumber picks
		// one of CityManager.desertExits.
		SaveFile.current.RecordCity(shopInventory);
		gameMasterModel.StartDesert(CityManager.desertExits[desertNumber]);
	}
}
