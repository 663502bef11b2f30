// Builds the game's scene in code, as the Unity scene and prefabs would hold it, with blank art:
// the "Scripts" object with GameMasterView and the other scene-wide scripts, the main camera, the
// backgrounds the screens switch on, the UI canvas with every screen, and the prefab templates the
// scripts instantiate (desert with its plates, clouds, event sites, hidden item, harvester and
// border patrol; the glider game with its map, drones and player; the tutorial). Everything is
// built under inactive roots and then activated, the GameMasterView first.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Everything here is static. The backgrounds field holds the Backgrounds root while the screens
/// are built. The item icon and shot fields cache templates that are shared across helper calls.
/// Build clears both caches, so each build makes fresh templates.
/// </summary>
public static class SceneBuilder
{
	/// <summary>Seconds without a touch before the IdleDetector returns to the main menu.</summary>
	public const float IdleThreshold = 300f;
	/// <summary>Sprites in ItemSpriteList (item IDs 1..N need N).</summary>
	public const int ItemSpriteCount = 100;
	/// <summary>Number of mesh variants per glider part (glider item names end in _1.._N).</summary>
	public const int GliderMeshCount = 6;

	/// <summary>
	/// Number of desert kinds. It sizes the start, end and last-city plate arrays, the glider maps,
	/// the city's desert sprites and the game-over and deportation backgrounds, so these arrays all
	/// have the same length.
	/// </summary>
	const int DesertTypes = 3;
	/// <summary>
	/// Side of a square plate. A plate spans -75..75 in x and z around its own position.
	/// </summary>
	const float PlateWidth = 150f;

	/// <summary>
	/// The Backgrounds root. Build assigns it before BuildScreens because Backgrounds() and the
	/// sky-box children are parented under it.
	/// </summary>
	static GameObject backgrounds;

	/// <summary>Builds the scene and activates it; the first frame (GameMasterView.Start) is the host's.</summary>
	public static void Build()
	{
		// Templates of an earlier scene (Host.Clear destroyed them) are not reused.
		shot = null;
		itemIcon = null;
		// The prefab templates are built before any scene root. That way the GameMasterView is
		// handed all three before anything is activated.
		GameObject desertPrefab = BuildDesertPrefab();
		GameObject gliderPrefab = BuildGliderPrefab();
		GameObject tutorialPrefab = BuildTutorialPrefab();

		// The scene-wide scripts. GameMasterView comes first: its Awake creates the model that the
		// other scripts ask for.
		GameObject scripts = Root("Scripts");
		// All of these components sit on the inactive Scripts object. None of them wakes until
		// Build activates the root at its end.
		GameMasterView gmv = scripts.AddComponent<GameMasterView>();
		ItemSpriteList sprites = scripts.AddComponent<ItemSpriteList>();
		// 100 placeholder sprites, indexes 0..99. That matches the constant's rule for item IDs
		// 1..100.
		sprites.itemSprites = Sprites(ItemSpriteCount);
		scripts.AddComponent<InputManager>();
		scripts.AddComponent<AudioManagerModel>();
		scripts.AddComponent<AudioSource>();
		scripts.AddComponent<PrototypeSound>();
		scripts.AddComponent<EventSystem>();
		scripts.AddComponent<AstarPath>();

		GameObject mainCamera = Root("MainCamera");
		// The glider game's SecondCamera carries this same tag.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioListener>();
		// Looks down on the plates (z 0..150) from the south; DesertMapCamera moves it along x.
		mainCamera.transform.position = new Vector3(0f, 60f, 33f);
		// Tilting 55 degrees gives a forward of about (0, -0.82, 0.57). From y 60 the view axis
		// meets the ground after about 73 units, at z ≈ 33 + 42 = 75. That is the middle of a
		// plate and the z the tutorial is placed at.
		mainCamera.transform.rotation = Quaternion.Euler(55f, 0f, 0f);

		// The root must exist before BuildScreens runs. Every background and sky box the screens
		// get is created as its child.
		backgrounds = Root("Backgrounds");

		// The ui flag gives the canvas a RectTransform, so Size can set it. 1280 x 720 matches
		// each ScreenPanel, so every screen covers the whole canvas.
		GameObject canvas = Root("Canvas", true);
		canvas.AddComponent<Canvas>();
		Size(canvas, 1280, 720);
		// The phone canvas gets no size and no screens. It is only handed to the view as phoneUI.
		GameObject phoneCanvas = Root("PhoneCanvas", true);
		phoneCanvas.AddComponent<Canvas>();

		// The view receives the templates, the camera and both canvases while still inactive. Its
		// Awake therefore already finds them set.
		gmv.desertPrefab = desertPrefab;
		gmv.gliderPrefab = gliderPrefab;
		gmv.tutorialPrefab = tutorialPrefab;
		gmv.mainCamera = mainCamera;
		gmv.tabletUI = canvas;
		gmv.phoneUI = phoneCanvas;

		// The screens are built under the still inactive canvas, so none of their scripts wakes
		// yet.
		BuildScreens(canvas);

		// The Scripts root goes first, so the GameMasterView's Awake creates the model before the
		// camera, backgrounds and canvas scripts wake and ask for it. The view's Start is left to
		// the host's first step.
		scripts.SetActive(true);
		mainCamera.SetActive(true);
		backgrounds.SetActive(true);
		canvas.SetActive(true);
		if (phoneCanvas != null)
			phoneCanvas.SetActive(true);
	}

	// ======================================================================================= UI

	static void BuildScreens(GameObject canvas)
	{
		// The inventory screen is built first because the city view and the event screen both keep
		// a reference to it.
		InventoryScreen inventoryScreen = BuildInventoryScreen(canvas);
		// Each screen is added as a later sibling of the one before. Later siblings are drawn on
		// top, so this call order is also the drawing order.
		BuildDesertUI(canvas);
		BuildCityView(canvas, inventoryScreen);
		BuildEventScreen(canvas, inventoryScreen);
		BuildGameOverScreen(canvas);
		BuildIntroScreen(canvas);
		BuildDeportationScreen(canvas);
		BuildEndGameView(canvas);
		BuildEndScreen(canvas);
		BuildGliderUIScreen(canvas);

		IdleDetector idle = Panel(canvas, "IdleDetector").AddComponent<IdleDetector>();
		// 300 seconds, taken from the IdleThreshold constant.
		idle.idleThreshold = IdleThreshold;

		GameObject cheatsObject = Panel(canvas, "Cheats");
		Cheats cheats = cheatsObject.AddComponent<Cheats>();
		// Cheats start active. Only the four buttons in the array are handed to the script.
		cheats.isActive = true;
		cheats.cheatButtons = new GameObject[] {
			Btn(cheatsObject, "PreGlider", "Glider").gameObject,
			Btn(cheatsObject, "City", "City").gameObject,
			Btn(cheatsObject, "Water", "+5").gameObject,
			Btn(cheatsObject, "EndGame", "End").gameObject
		};
		// The toggle button is a child of the same panel but is left out of cheatButtons.
		Btn(cheatsObject, "ToggleCheats", "Cheats");

		GameObject credits = Panel(canvas, "Credits");
		CreditsPanel creditsPanel = credits.AddComponent<CreditsPanel>();
		// The ScrollRect sits on the credits panel itself. The panel's text label is its only
		// child.
		creditsPanel.scrollRect = credits.AddComponent<ScrollRect>();
		// The scroll amount is passed to CreditsPanel as it stands.
		creditsPanel.scrollAmount = 0.002f;
		Label(credits, "Text", "Credits");

		// The main menu's logo animation, replayed every few seconds, and an info button whose text
		// closes again at the next press anywhere.
		GameObject menuAnimation = Panel(canvas, "MenuAnimation");
		menuAnimation.AddComponent<Animation>();
		// The animation waits 5 seconds between replays.
		menuAnimation.AddComponent<StartMenuAnimation>().waitingTime = 5f;
		Button info = Btn(canvas, "Info", "?");
		GameObject infoText = Label(info.gameObject, "InfoText", "Info").gameObject;
		// The info text starts hidden. Its button's deactivator is given it as the object to
		// switch.
		infoText.SetActive(false);
		info.gameObject.AddComponent<ElseClickDeactivator>().objectToActivate = infoText;

		// Drawn on top of the screens: the tooltip, then the fader over everything.
		BuildTooltip(canvas);
		// Created after the tooltip, so it is the last sibling of the canvas and lies over every
		// screen.
		GameObject fader = Panel(canvas, "ScreenFader");
		ScreenFader screenFader = fader.AddComponent<ScreenFader>();
		screenFader.image = fader.AddComponent<Image>();
		// Alpha 0: the fader starts as fully transparent black.
		screenFader.image.color = new Color(0f, 0f, 0f, 0f);
	}

	/// <summary>
	/// The desert HUD keeps one water slider and three health sliders (Francisco, Amelia, glider).
	/// It has a fracture and a sickness icon for each person. Only the scout button is stored; the
	/// inventory and pause buttons get no reference.
	/// </summary>
	static void BuildDesertUI(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "DesertUI");
		DesertUI ui = screen.AddComponent<DesertUI>();
		ui.waterSlider = WSlider(screen, "Water");
		ui.franciscoSlider = HSlider(screen, "Francisco");
		ui.ameliaSlider = HSlider(screen, "Amelia");
		ui.gliderSlider = HSlider(screen, "Glider");
		ui.fractureFrancis = Icon(screen, "FractureFrancisco");
		ui.sickFrancis = Icon(screen, "SickFrancisco");
		ui.fractureAmelia = Icon(screen, "FractureAmelia");
		ui.sickAmelia = Icon(screen, "SickAmelia");
		ui.scoutButton = Btn(screen, "ScoutButton", "Scout");
		Btn(screen, "InventoryButton", "Inventory");
		Btn(screen, "PauseButton", "Pause");
	}

	/// <summary>
	/// The city view has four panels on one screen: main, shop, healer and desert exits. Each
	/// panel's controls are stored on the CityView so it can fill and switch them.
	/// </summary>
	static void BuildCityView(GameObject canvas, InventoryScreen inventoryScreen)
	{
		GameObject screen = ScreenPanel(canvas, "CityView");
		CityView city = screen.AddComponent<CityView>();
		city.inventoryScreen = inventoryScreen;

		city.mainPanel = Panel(screen, "MainPanel");
		Btn(city.mainPanel, "ShopButton", "Shop");
		Btn(city.mainPanel, "HealerButton", "Healer");
		Btn(city.mainPanel, "ExitsButton", "Leave");
		city.repairButton = Btn(city.mainPanel, "RepairButton", "Repair");
		city.repairGliderText = Label(city.mainPanel, "RepairPrice", "");
		// The glider's health shown in the repair panel. It uses the same HealthSlider type as the
		// HUD.
		city.repairGliderHealth = HSlider(city.mainPanel, "GliderHealth");

		city.shopPanel = Panel(screen, "ShopPanel");
		// The shop stock is a 4 x 4 grid. The two exchange grids below it are 2 x 4 each, one for
		// the shop's side and one for the player's.
		city.shopInventory = BuildInventory(city.shopPanel, "ShopInventory", Inventory.InventoryType.SHOP, 4, 4);
		city.shopExchangeInventory = BuildInventory(city.shopPanel, "ShopExchange", Inventory.InventoryType.EXCHANGE_SHOP, 2, 4);
		city.playerExchangeInventory = BuildInventory(city.shopPanel, "PlayerExchange", Inventory.InventoryType.EXCHANGE_PLAYER, 2, 4);
		city.acceptTradeButton = Btn(city.shopPanel, "AcceptButton", "Accept");
		city.declineTradeButton = Btn(city.shopPanel, "DeclineButton", "Decline");
		city.tradeWaterSlider = WSlider(city.shopPanel, "Water");
		city.tradeMinusGameObject = Panel(city.shopPanel, "TradeMinus");
		// The rect comes from the RectTransform that Panel created on the same object.
		city.tradeMinusRect = city.tradeMinusGameObject.GetComponent<RectTransform>();
		city.tradePlusGameObject = Panel(city.shopPanel, "TradePlus");
		city.tradePlusRect = city.tradePlusGameObject.GetComponent<RectTransform>();
		Btn(city.shopPanel, "BackButton", "Back");

		city.healerPanel = Panel(screen, "HealerPanel");
		city.healerWaterSlider = WSlider(city.healerPanel, "Water");
		// Each treatment gets a pair of buttons from PersonButtons, index 0 for Francisco and
		// index 1 for Amelia.
		city.AntibioticaButtons = PersonButtons(city.healerPanel, "Antibiotics");
		city.SurgeryButtons = PersonButtons(city.healerPanel, "Surgery");
		city.SalveButtons = PersonButtons(city.healerPanel, "Salve");
		city.TransfusionButtons = PersonButtons(city.healerPanel, "Transfusion");
		city.AntibioticaText = Label(city.healerPanel, "AntibioticsPrice", "");
		city.SurgeryText = Label(city.healerPanel, "SurgeryPrice", "");
		city.SalveText = Label(city.healerPanel, "SalvePrice", "");
		city.TransfusionText = Label(city.healerPanel, "TransfusionPrice", "");
		Btn(city.healerPanel, "BackButton", "Back");

		city.desertPanel = Panel(screen, "DesertPanel");
		GameObject map = Panel(city.desertPanel, "Map");
		// Five rings, named Ring1..Ring5 from index 0..4, plus a point marker, all on the map
		// panel.
		city.desertRings = new RectTransform[5];
		for (int i = 0; i < 5; i++)
			city.desertRings[i] = Panel(map, "Ring" + (i + 1)).GetComponent<RectTransform>();
		city.desertPoint = Panel(map, "Point").GetComponent<RectTransform>();
		city.desertObjects = new GameObject[2];
		city.desertImages = new Image[2];
		// Two exits, Exit0 and Exit1. Each array entry is filled from the same button: its
		// GameObject and its Image.
		for (int i = 0; i < 2; i++)
		{
			Button exit = Btn(city.desertPanel, "Exit" + i, "Desert " + i);
			city.desertObjects[i] = exit.gameObject;
			city.desertImages[i] = exit.GetComponent<Image>();
		}
		// One sprite per desert kind, so three.
		city.desertSprites = Sprites(DesertTypes);

		city.positiveWater = Clip();
		city.negativeWater = Clip();
		// Three random city sounds, each a one-second placeholder clip.
		city.randomSounds = Clips(3);
	}

	/// <summary>
	/// Builds the pair in a fixed order, Francisco first. For example, name "Salve" yields
	/// "SalveFrancisco" labelled "Salve Francisco", then "SalveAmelia".
	/// </summary>
	static Button[] PersonButtons(GameObject parent, string name)
	{
		return new Button[] { Btn(parent, name + "Francisco", name + " Francisco"), Btn(parent, name + "Amelia", name + " Amelia") };
	}

	static void BuildEventScreen(GameObject canvas, InventoryScreen inventoryScreen)
	{
		GameObject screen = ScreenPanel(canvas, "EventScreen");
		EventScreen events = screen.AddComponent<EventScreen>();
		events.inventoryScreen = inventoryScreen;
		events.eventPicture = Panel(screen, "Picture").AddComponent<Image>();

		// An 800 x 400 container with a size fitter. The 760 x 300 scroll area, the scrollbar, the
		// more-button and the option buttons are all its children.
		GameObject container = Panel(screen, "Container");
		Size(container, 800, 400);
		events.containerRectTransform = container.GetComponent<RectTransform>();
		events.containerSizeFitter = container.AddComponent<ContentSizeFitter>();

		GameObject scroll = Panel(container, "Scroll");
		Size(scroll, 760, 300);
		events.scrollVerticalLayout = scroll.AddComponent<VerticalLayoutGroup>();
		scroll.AddComponent<LayoutElement>();
		events.scrollRect = scroll.AddComponent<ScrollRect>();
		// The event text sits inside the scroll area, so the ScrollRect and the vertical layout
		// act on it.
		events.textField = Label(scroll, "Text", "");
		events.scrollBar = Panel(container, "Scrollbar").AddComponent<Scrollbar>();
		// Linking the scrollbar to the ScrollRect lets each follow the other.
		events.scrollRect.verticalScrollbar = events.scrollBar;
		events.scrollButton = Btn(container, "ScrollButton", "More").gameObject;

		GameObject buttons = Panel(container, "Buttons");
		events.buttonOption = Btn(buttons, "Option", "").gameObject;
		// Only the option and special buttons get a PlayerDecisionButton. The end and take-items
		// buttons have none.
		events.buttonOption.AddComponent<PlayerDecisionButton>();
		events.buttonSpecial = Btn(buttons, "Special", "").gameObject;
		events.buttonSpecial.AddComponent<PlayerDecisionButton>();
		events.buttonEnd = Btn(buttons, "End", "").gameObject;
		events.buttonTakeItems = Btn(buttons, "TakeItems", "").gameObject;

		// A single row of four slots for the items an event offers.
		events.eventInventory = BuildInventory(container, "EventInventory", Inventory.InventoryType.EVENT, 1, 4);
	}

	static void BuildGameOverScreen(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "GameOverScreen");
		GameOverScreen gameOver = screen.AddComponent<GameOverScreen>();
		gameOver.textField = Label(screen, "Text", "");
		// Objects named GameOverBackground0..2, one per desert kind, all inactive under the
		// Backgrounds root.
		gameOver.backgrounds = Backgrounds("GameOverBackground", DesertTypes);
		gameOver.skyBox = Child(backgrounds, "GameOverSkyBox", false);
		gameOver.myAudio = Clip();
		// The label is filled from the localized key, not from fixed text.
		LocalizedBtn(screen, "MainMenuButton", "S_MENU_CONTINUE");
	}

	static void BuildIntroScreen(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "IntroScreen");
		IntroScreen intro = screen.AddComponent<IntroScreen>();
		intro.dioramas = Backgrounds("IntroDiorama", 3);
		foreach (GameObject diorama in intro.dioramas)
			diorama.AddComponent<DioramaController>().engineObjects = new GameObject[0];
		intro.UIs = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// The three step panels Intro0..Intro2 start hidden. Their texts read "Intro
			// 1".."Intro 3".
			intro.UIs[i] = Panel(screen, "Intro" + i);
			intro.UIs[i].SetActive(false);
			Label(intro.UIs[i], "Text", "Intro " + (i + 1));
			Btn(intro.UIs[i], "NextButton", "Next");
		}
		intro.skyBox = Child(backgrounds, "IntroSkyBox", false);
	}

	static void BuildDeportationScreen(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "DeportationScreen");
		DeportationScreen deportation = screen.AddComponent<DeportationScreen>();
		deportation.backgrounds = Backgrounds("DeportationBackground", DesertTypes);
		// The border control object also starts inactive under Backgrounds, next to the
		// deportation backgrounds.
		deportation.borderControl = Child(backgrounds, "BorderControl", false);
		deportation.skyBox = Child(backgrounds, "DeportationSkyBox", false);
		LocalizedBtn(screen, "ContinueButton", "S_MENU_CONTINUE");
	}

	static void BuildEndGameView(GameObject canvas)
	{
		// Twelve steps. Each gets a diorama EndDiorama0..11, a hidden panel End0..End11 and a text
		// whose key runs from S_END_0 to S_END_11.
		const int panels = 12;
		GameObject screen = ScreenPanel(canvas, "EndGameView");
		EndGameView end = screen.AddComponent<EndGameView>();
		end.dioramas = Backgrounds("EndDiorama", panels);
		end.UIs = new GameObject[panels];
		for (int i = 0; i < panels; i++)
		{
			end.UIs[i] = Panel(screen, "End" + i);
			end.UIs[i].SetActive(false);
			GameObject scroll = Panel(end.UIs[i], "Scroll");
			ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
			// Each panel gets its own ScrollRect, but only the first panel's one is stored on the
			// view.
			if (i == 0)
				end.scrollRect = scrollRect;
			Label(scroll, "Text", "").gameObject.AddComponent<LocalizeMe>().key = "S_END_" + i;
		}
		end.scrollAmount = 0.3f;
		end.skyBox = Child(backgrounds, "EndSkyBox", false);
		GameObject icons = Panel(screen, "Influences");
		// One hidden icon per name in the InfluenceIcons enum, named after that name. The array
		// length follows the enum's member count.
		string[] names = System.Enum.GetNames(typeof(EndGameModel.InfluenceIcons));
		end.influenceIcons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			end.influenceIcons[i] = Icon(icons, names[i]);
			end.influenceIcons[i].SetActive(false);
		}
		Btn(screen, "NextButton", "Next");
	}

	static void BuildEndScreen(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "EndScreen");
		EndScreen end = screen.AddComponent<EndScreen>();
		GameObject container = Panel(screen, "Container");
		Size(container, 800, 400);
		end.containerRectTransform = container.GetComponent<RectTransform>();
		end.containerSizeFitter = container.AddComponent<ContentSizeFitter>();
		GameObject scroll = Panel(container, "Scroll");
		Size(scroll, 760, 300);
		end.scrollVerticalLayout = scroll.AddComponent<VerticalLayoutGroup>();
		scroll.AddComponent<LayoutElement>();
		// This ScrollRect is not stored on the EndScreen. It is only linked to the scrollbar the
		// screen keeps.
		ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
		end.uiText = Label(scroll, "Text", "");
		end.scrollBar = Panel(container, "Scrollbar").AddComponent<Scrollbar>();
		scrollRect.verticalScrollbar = end.scrollBar;
		end.scrollButton = Btn(container, "ScrollButton", "More").gameObject;
		Btn(screen, "EndButton", "The End");
	}

	static void BuildGliderUIScreen(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "GliderUIScreen");
		GliderUIScreen glider = screen.AddComponent<GliderUIScreen>();
		glider.sliderGlider = HSlider(screen, "Glider");
		glider.sliderAmelia = HSlider(screen, "Amelia");
		glider.sliderWater = WSlider(screen, "Water");
		glider.borderWarning = Label(screen, "BorderWarning", "Border ahead!").gameObject;
		// The border warning starts hidden.
		glider.borderWarning.SetActive(false);
		Btn(screen, "LandButton", "Land");
		Btn(screen, "PauseButton", "Pause");
	}

	static void BuildTooltip(GameObject canvas)
	{
		GameObject panel = Panel(canvas, "Tooltip");
		panel.AddComponent<Image>();
		Tooltip tooltip = panel.AddComponent<Tooltip>();
		tooltip.showTooltipName = true;
		tooltip.showTooltipDesc = true;
		// The name and description texts are passed as GameObjects, not as Text components.
		tooltip.tooltipTextName = Label(panel, "Name", "").gameObject;
		tooltip.tooltipTextDesc = Label(panel, "Description", "").gameObject;
	}

	static InventoryScreen BuildInventoryScreen(GameObject canvas)
	{
		GameObject screen = ScreenPanel(canvas, "InventoryScreen");
		InventoryScreen inventoryScreen = screen.AddComponent<InventoryScreen>();

		inventoryScreen.mainInventoryPanel = Panel(screen, "MainPanel");
		// The main inventory is 2 x 4, so eight cells.
		BuildInventory(inventoryScreen.mainInventoryPanel, "MainInventory", Inventory.InventoryType.MAIN, 2, 4);

		inventoryScreen.healthInventoryPanel = Panel(screen, "HealthPanel");
		// Each person gets a 1 x 2 inventory followed by a consumable slot. The glider's three
		// part inventories below are 1 x 1 each and share one consumable slot.
		BuildInventory(inventoryScreen.healthInventoryPanel, "AmeliaInventory", Inventory.InventoryType.AMELIA, 1, 2);
		Slot(inventoryScreen.healthInventoryPanel, "AmeliaSlot", ConsumableSlot.ConsumabelSlotOwner.AMELIA);
		BuildInventory(inventoryScreen.healthInventoryPanel, "FranciscoInventory", Inventory.InventoryType.FRANCISCO, 1, 2);
		Slot(inventoryScreen.healthInventoryPanel, "FranciscoSlot", ConsumableSlot.ConsumabelSlotOwner.FRANCISCO);

		inventoryScreen.gliderInventoryPanel = Panel(screen, "GliderPanel");
		BuildInventory(inventoryScreen.gliderInventoryPanel, "GliderWingInventory", Inventory.InventoryType.GLIDER_WING, 1, 1);
		BuildInventory(inventoryScreen.gliderInventoryPanel, "GliderBodyInventory", Inventory.InventoryType.GLIDER_BODY, 1, 1);
		BuildInventory(inventoryScreen.gliderInventoryPanel, "GliderNetInventory", Inventory.InventoryType.GLIDER_NET, 1, 1);
		Slot(inventoryScreen.gliderInventoryPanel, "GliderSlot", ConsumableSlot.ConsumabelSlotOwner.GLIDER);

		inventoryScreen.closeButton = Btn(screen, "CloseButton", "Close").gameObject;
		return inventoryScreen;
	}

	/// <summary>
	/// A slot is an Image icon plus a ConsumableSlot that records which of Amelia, Francisco or the
	/// glider it feeds.
	/// </summary>
	static void Slot(GameObject parent, string name, ConsumableSlot.ConsumabelSlotOwner owner)
	{
		GameObject slot = Icon(parent, name);
		slot.AddComponent<ConsumableSlot>().owner = owner;
	}

	/// <summary>
	/// The item icon template, built once and shared by every inventory.
	/// </summary>
	static GameObject itemIcon;

	/// <summary>
	/// The panel is its own slot container. Rows and columns set the grid, for example 4 x 4 for
	/// the shop.
	/// </summary>
	static Inventory BuildInventory(GameObject parent, string name, Inventory.InventoryType type, int rows, int columns)
	{
		GameObject panel = Panel(parent, name);
		panel.AddComponent<Image>();
		Inventory inventory = panel.AddComponent<Inventory>();
		inventory.inventoryType = type;
		inventory.rows = rows;
		inventory.columns = columns;
		inventory.slotContainer = panel.transform;
		inventory.itemPrefab = ItemIconPrefab();
		return inventory;
	}

	/// <summary>An item's icon in an inventory: the item's sprite, its value, a tooltip on tap, draggable.</summary>
	static GameObject ItemIconPrefab()
	{
		// Every inventory after the first gets the same cached template. Build clears the cache,
		// so a new scene makes a new template.
		if (itemIcon != null)
			return itemIcon;
		itemIcon = new GameObject("ItemIcon", typeof(RectTransform));
		// Parented under the prefab holder with local values kept, so the 50 x 50 size set next is
		// the one used.
		itemIcon.transform.SetParent(Host.PrefabHolder.transform, false);
		Size(itemIcon, 50, 50);
		itemIcon.AddComponent<Image>();
		Label(itemIcon, "Value", "");
		itemIcon.AddComponent<ItemOnObject>();
		itemIcon.AddComponent<ShowTooltip>();
		itemIcon.AddComponent<ItemDrag>();
		return itemIcon;
	}

	// ======================================================================================= desert

	static GameObject BuildDesertPrefab()
	{
		GameObject desert = Prefab("Desert");
		GenerateDesertView view = desert.AddComponent<GenerateDesertView>();
		desert.AddComponent<DesertMapCamera>();
		desert.AddComponent<DesertGridMover>();
		// An empty child that the desert's scripts can look up by name.
		Child(desert, "Grid");

		// Three variants per terrain, for example SandPlate0..SandPlate2. Each carries a rock at a
		// different spot.
		view.desertPrefabs = Plates("SandPlate", 3);
		view.savannaPrefabs = Plates("SavannaPlate", 3);
		view.mountainsPrefabs = Plates("MountainPlate", 3);
		view.firstStartPoint = Plate("FirstStartPlate").transform;
		view.startPlates = new Transform[DesertTypes];
		view.endPlates = new Transform[DesertTypes];
		view.lastCities = new Transform[DesertTypes];
		// For each desert kind there is a plain start plate, plus an end plate and a last city
		// that both carry a city gate.
		for (int i = 0; i < DesertTypes; i++)
		{
			view.startPlates[i] = Plate("StartPlate" + i).transform;
			view.endPlates[i] = CityPlate("EndPlate" + i).transform;
			view.lastCities[i] = CityPlate("LastCity" + i).transform;
		}

		view.eventPrefabs = new GameObject[3];
		for (int i = 0; i < view.eventPrefabs.Length; i++)
			view.eventPrefabs[i] = EventSite("EventSite" + i);
		view.hiddenItemPrefab = HiddenItemPrefab();
		// Two cloud templates, one of 6 particles and one of 10.
		view.cloudPrefabs = new GameObject[] { DesertCloud("DesertCloud0", 6), DesertCloud("DesertCloud1", 10) };
		view.harvesterPrefab = MapHarvester().transform;
		view.boarderControlPrefab = BorderPatrol().transform;

		// The desert's own party starts at ValueSettings.PLAYER_START_POSITION. The tutorial
		// builds a separate party.
		view.playerTransform = BuildParty(desert, ValueSettings.PLAYER_START_POSITION).transform;
		return desert;
	}

	/// <summary>
	/// The walking party: the target marker and footstep parent (found by name), the player with
	/// its A* seeker, Amelia, the glider that trails them and the scout bird. Returns the player.
	/// </summary>
	static GameObject BuildParty(GameObject parent, Vector3 start)
	{
		// The marker and step parent are children of the given parent, not of the player.
		GameObject marker = Child(parent, "TargetMarker");
		marker.AddComponent<MeshRenderer>();
		Child(parent, "StepParent");

		GameObject glider = Child(parent, "Glider");
		Animator gliderAnimation = glider.AddComponent<Animator>();
		// The walking glider gets the same exchangeable parts as the flying one.
		GliderMeshes(glider);

		GameObject amelia = Child(parent, "Amelia");
		amelia.AddComponent<Animator>();

		GameObject player = Child(parent, "Player");
		player.tag = "Player";
		player.transform.position = start;
		player.AddComponent<Seeker>();
		CharacterController controller = player.AddComponent<CharacterController>();
		// Center 1 and height 2 make the capsule span y 0..2 above the player's feet.
		controller.center = new Vector3(0f, 1f, 0f);
		controller.radius = 0.5f;
		controller.height = 2f;
		DesertPlayerController control = player.AddComponent<DesertPlayerController>();
		control.myAnimation = player.AddComponent<Animator>();
		control.nextWaypointDistance = 1f;
		control.gliderTransform = glider.transform;
		control.gliderAnimation = gliderAnimation;
		// Offsets from the start point. At the tutorial start (-50, 0, 0), the glider stands at
		// (-55, 0, 0) and Amelia at (-52, 0, -1).
		control.gliderStartPos = new Vector3(-5f, 0f, 0f);
		control.ameliaTransform = amelia.transform;
		control.ameliaStartPos = new Vector3(-2f, 0f, -1f);
		glider.transform.position = start + control.gliderStartPos;
		amelia.transform.position = start + control.ameliaStartPos;

		// Footprints: the walk clip's step events are played by WalkCycle.
		FootstepGenerator steps = player.AddComponent<FootstepGenerator>();
		steps.activation = true;
		// A new footprint template per call, so the desert and the tutorial each have their own.
		steps.footstep = FootprintPrefab();
		steps.parentTransform = player.transform;
		steps.leftFootTransform = Child(player, "LeftFoot").transform;
		// The feet sit 0.2 either side of the player's centre.
		steps.leftFootTransform.localPosition = new Vector3(-0.2f, 0f, 0f);
		steps.rightFootTransform = Child(player, "RightFoot").transform;
		steps.rightFootTransform.localPosition = new Vector3(0.2f, 0f, 0f);
		player.AddComponent<WalkCycle>();

		// The scout bird circles the party; its child collider finds hidden items.
		GameObject bird = Child(parent, "ScoutBird");
		// The bird starts on the party's start point.
		bird.transform.position = start;
		bird.AddComponent<Animator>();
		GameObject birdBody = Child(bird, "Body");
		birdBody.tag = "ScoutBird";
		// The renderer gets a single material.
		SkinnedMeshRenderer birdRenderer = birdBody.AddComponent<SkinnedMeshRenderer>();
		birdRenderer.sharedMaterials = new Material[] { new Material() };
		SphereCollider birdCollider = birdBody.AddComponent<SphereCollider>();
		birdCollider.isTrigger = true;
		// A trigger sphere of radius 3 around the bird's body. The body carries the ScoutBird tag.
		birdCollider.radius = 3f;
		bird.AddComponent<ScoutBirdView>();
		bird.AddComponent<ScoutFlight>().party = player.transform;
		return player;
	}

	static GameObject FootprintPrefab()
	{
		// The footprint keeps a renderer and a material for both its quad and its sphere.
		GameObject print = Prefab("Footprint");
		Footstep footstep = print.AddComponent<Footstep>();
		footstep.quadRenderer = Child(print, "Quad").AddComponent<MeshRenderer>();
		footstep.sphererenderer = Child(print, "Sphere").AddComponent<MeshRenderer>();
		footstep.footmaterial = new Material();
		footstep.spherematerial = new Material();
		return print;
	}

	/// <summary>The glider's exchangeable parts: one object per mesh variant, the first shown.</summary>
	static void GliderMeshes(GameObject glider)
	{
		GliderManagerView meshes = glider.AddComponent<GliderManagerView>();
		meshes.engineObjects = Variants(glider, "Engine");
		meshes.wingObjects = Variants(glider, "Wing");
		meshes.vesselObjects = Variants(glider, "Vessel");
	}

	static GameObject[] Variants(GameObject parent, string name)
	{
		// Six variants per part, named e.g. Engine_1..Engine_6.
		GameObject[] result = new GameObject[GliderMeshCount];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = Child(parent, name + "_" + (i + 1));
			// Only the _1 variant starts active.
			result[i].SetActive(i == 0);
		}
		return result;
	}

	static GameObject[] Plates(string name, int count)
	{
		GameObject[] result = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = Plate(name + i);
			// A rock on each plate, at a different spot per variant, for the obstacle probes.
			GameObject rock = Child(result[i], "Rock");
			// Layer 11 is set on the rock only, not on the plate.
			rock.layer = 11;
			// Variant 0 puts the rock at (-40, 1, 30), variant 1 at (0, 1, 0) and variant 2 at
			// (40, 1, -30).
			rock.transform.localPosition = new Vector3(-40f + 40f * i, 1f, 30f - 30f * i);
			// A solid 6 x 2 x 6 box. At local y 1 it spans y 0..2, standing on the plate's top.
			Box(rock, Vector3.zero, new Vector3(6f, 2f, 6f), false);
		}
		return result;
	}

	/// <summary>A plate prefab: 150 x 150 of ground, its top at y = 0, centred on its position.</summary>
	static GameObject Plate(string name)
	{
		GameObject plate = Prefab(name);
		// Centre -0.5 and height 1 put the solid ground at y -1..0, 150 units on each side.
		Box(plate, new Vector3(0f, -0.5f, 0f), new Vector3(PlateWidth, 1f, PlateWidth), false);
		return plate;
	}

	/// <summary>An end plate or last city: walking onto it opens the city (or the final stage).</summary>
	static GameObject CityPlate(string name)
	{
		GameObject plate = Plate(name);
		GameObject gate = Child(plate, "City");
		// A trigger 148 wide and 150 deep over the whole plate, from y 0 to 4.
		Box(gate, new Vector3(0f, 2f, 0f), new Vector3(PlateWidth - 2f, 4f, PlateWidth), true);
		gate.AddComponent<CityTrigger>();
		return plate;
	}

	static GameObject EventSite(string name)
	{
		GameObject site = Prefab(name);
		// Flat, so a tap on the site reaches the ground next to it.
		Box(site, new Vector3(0f, 0.5f, 0f), new Vector3(10f, 1f, 10f), true);
		// The trigger's target object is the site itself.
		DesertEventTrigger trigger = site.AddComponent<DesertEventTrigger>();
		trigger.myGameObject = site;
		trigger.myAudio = Clip();
		return site;
	}

	static GameObject HiddenItemPrefab()
	{
		GameObject cache = Prefab("HiddenItem");
		Box(cache, new Vector3(0f, 0.5f, 0f), new Vector3(10f, 1f, 10f), true);
		HiddenItem item = cache.AddComponent<HiddenItem>();
		item.myAudio = Clip();
		// One sparkle particle system, the only entry in allParticles.
		item.allParticles = new ParticleSystem[] { Child(cache, "Sparkle").AddComponent<ParticleSystem>() };
		return cache;
	}

	/// <summary>A drifting cloud: the root (tag Cloud) has the trigger that meets the party.</summary>
	static GameObject DesertCloud(string name, int particles)
	{
		GameObject cloud = Prefab(name);
		cloud.tag = "Cloud";
		// The trigger box is flat at ground level, 8 x 8, while the visible body floats above it.
		Box(cloud, new Vector3(0f, 0.5f, 0f), new Vector3(8f, 1f, 8f), true);
		cloud.AddComponent<CloudMovement>();
		GameObject body = Child(cloud, "CS_Cloud");
		// The cloud body floats 20 units above its trigger.
		body.transform.localPosition = new Vector3(0f, 20f, 0f);
		CloudBody(body, particles);
		return cloud;
	}

	static void CloudBody(GameObject body, int particles)
	{
		CS_Cloud cs = body.AddComponent<CS_Cloud>();
		// Particles fill rows of three at x -2, 0 and 2. Each row rises by 0.5, and z alternates
		// between 0 and 2 row by row. For 6 particles: row 0 at y 0, z 0; row 1 at y 0.5, z 2. For
		// 10: the tenth starts a fourth row at x -2, y 1.5.
		for (int i = 0; i < particles; i++)
			cs.AddParticle(new Vector3((i % 3 - 1) * 2f, (i / 3) * 0.5f, (i / 3 % 2) * 2f), new Vector2(3f, 3f));
		body.AddComponent<CloudHarvest>();
	}

	static GameObject MapHarvester()
	{
		// Radius 2 for the map harvester, against 1.5 for the border patrol.
		GameObject drone = Drone("MapHarvester", 2f);
		MapHarverserDrone harvester = drone.AddComponent<MapHarverserDrone>();
		harvester.scanningInterval = 5f;
		harvester.speed = 400f;
		harvester.myAudio = Clip();
		harvester.suckingAudio = Clip();
		harvester.callHelpAudio = Clip();
		harvester.vortexParticle = Prefab("Vortex");
		// The harvest particles start inactive.
		harvester.harvestParticles = Child(drone, "HarvestParticles", false);
		// Drones hover 5 units up; their reach goes down to the ground.
		GameObject danger = Child(drone, "Danger");
		// Centre -2 and height 10 give y -7..3 relative to the drone. Hovering 5 up, that reaches
		// from below the ground to y 8.
		Box(danger, new Vector3(0f, -2f, 0f), new Vector3(4f, 10f, 4f), true);
		danger.AddComponent<HarvesterCollision>();
		return drone;
	}

	static GameObject BorderPatrol()
	{
		GameObject drone = Drone("BorderPatrol", 1.5f);
		BorderPatrolView patrol = drone.AddComponent<BorderPatrolView>();
		patrol.speed = 300f;
		// Found by the name that Drone gave the graphic child.
		patrol.modelTransform = drone.transform.Find("GraphicParent");
		// The patrol's reach: a player inside it is deported.
		Box(drone, new Vector3(0f, -2f, 0f), new Vector3(8f, 10f, 8f), true);
		return drone;
	}

	/// <summary>A drone template: seeker, character controller, animated graphic child.</summary>
	static GameObject Drone(string name, float radius)
	{
		GameObject drone = Prefab(name);
		drone.AddComponent<Seeker>();
		CharacterController controller = drone.AddComponent<CharacterController>();
		// The capsule spans y 0..2. Only the radius differs between the drones.
		controller.center = new Vector3(0f, 1f, 0f);
		controller.radius = radius;
		controller.height = 2f;
		GameObject graphic = Child(drone, "GraphicParent");
		graphic.AddComponent<Animator>();
		return drone;
	}

	// ======================================================================================= glider game

	static GameObject BuildGliderPrefab()
	{
		GameObject game = Prefab("GliderGame");
		GliderGameManagerView view = game.AddComponent<GliderGameManagerView>();

		GameObject secondCamera = Child(game, "SecondCamera");
		// This second camera also carries the MainCamera tag.
		secondCamera.tag = "MainCamera";
		secondCamera.transform.position = new Vector3(0f, 25f, -5f);
		secondCamera.AddComponent<Camera>();
		secondCamera.AddComponent<SmoothCamera>();

		view.spawners = new Transform[4];
		// The four spawners sit at the corners (-180, -180), (180, -180), (-180, 180) and (180,
		// 180), inside the ±200 border zone.
		for (int i = 0; i < view.spawners.Length; i++)
		{
			view.spawners[i] = Child(game, "Spawner" + i).transform;
			// Drones appear 5 above a spawner: at y 9 their capsule (9..11) meets the glider flying at y 10.
			view.spawners[i].position = new Vector3(i % 2 == 0 ? -180f : 180f, 4f, i < 2 ? -180f : 180f);
		}
		// Spawn settings passed as they stand: a rate of 10, two scouts and a countdown of 60 for
		// the harvester.
		view.spawnRate = 10f;
		view.scoutCount = 2;
		view.harvesterCountdown = 60f;
		view.scoutPrefab = ScoutDronePrefab().transform;
		view.guardPrefab = GuardDronePrefab().transform;
		view.harvesterPrefab = HarvesterDronePrefab().transform;
		view.playerPrefab = GliderPlayer().transform;
		// One map per desert kind, Glider_1..Glider_3, each wrapped as a one-entry TransformArray.
		view.mapPrefabs = new TransformArray[DesertTypes];
		for (int i = 0; i < DesertTypes; i++)
		{
			view.mapPrefabs[i] = new TransformArray();
			view.mapPrefabs[i].transforms = new Transform[] { GliderMap("Glider_" + (i + 1)).transform };
		}
		return game;
	}

	/// <summary>
	/// The flying glider: "Player" (tag Player) carries the rigidbody and the flight and bump
	/// scripts; its child "GliderV01" (tag Player) is the model the camera follows, with the hull
	/// collider whose messages also reach the rigidbody's object.
	/// </summary>
	static GameObject GliderPlayer()
	{
		GameObject root = Prefab("GliderPlayer");
		GameObject player = Child(root, "Player");
		player.tag = "Player";
		// The glider flies at y 10, the same height as the map's clouds and the scout drone.
		player.transform.localPosition = new Vector3(0f, 10f, 0f);
		Rigidbody body = player.AddComponent<Rigidbody>();
		// Gravity is off, so the rigidbody keeps its height unless the flight script moves it.
		body.useGravity = false;
		PlayerMovementPhysBoosts movement = player.AddComponent<PlayerMovementPhysBoosts>();
		BumpingWithEnemy bumping = player.AddComponent<BumpingWithEnemy>();
		// The bump values are passed as they stand. The two collision clips are one-second
		// placeholders.
		bumping.bounceForce = 10f;
		bumping.torqueForce = 2f;
		bumping.bumpDistance = 2f;
		bumping.bumpDuration = 0.2f;
		bumping.hitParticles = Prefab("HitParticles");
		bumping.collisionAudio = Clips(2);

		GameObject model = Child(player, "GliderV01");
		model.tag = "Player";
		// A solid 4 x 1 x 3 hull centred on the model.
		Box(model, Vector3.zero, new Vector3(4f, 1f, 3f), false);
		GliderMeshes(model);
		// The net's trigger is centred on the player at y 10, so it spans y -10..30. A map cloud
		// at y 10 with 100 particles has rows up to 33 × 0.5 = 16.5 high, reaching y 26.5, inside
		// the net.
		movement.net = Child(player, "Net").transform;
		// The net reaches the whole height of a cloud's particles (CloudHarvest takes what it touches).
		Box(movement.net.gameObject, Vector3.zero, new Vector3(6f, 40f, 4f), true);
		return root;
	}

	/// <summary>A flight map: clouds to harvest, a wind tunnel, a turret, birds and the border.</summary>
	static GameObject GliderMap(string name)
	{
		GameObject map = Prefab(name);
		// The glider starts at (0, 10, 0) heading +z, straight into the first cloud.
		Vector3[] clouds = {
			new Vector3(0f, 10f, 60f), new Vector3(-40f, 10f, 100f), new Vector3(40f, 10f, 100f),
			new Vector3(-90f, 10f, 30f), new Vector3(90f, 10f, 30f), new Vector3(0f, 10f, 150f)
		};
		// Six clouds. Each has 100 particles and an 8 x 4 x 8 trigger at its centre.
		for (int i = 0; i < clouds.Length; i++)
		{
			GameObject cloud = Child(map, "Cloud" + i);
			cloud.tag = "Cloud";
			cloud.transform.localPosition = clouds[i];
			CloudBody(cloud, 100);
			Box(cloud, Vector3.zero, new Vector3(8f, 4f, 8f), true);
		}

		// At (60, 10, 0) the 20 x 20 x 40 trigger covers x 50..70, y 0..20 and z -20..20.
		GameObject tunnel = Child(map, "WindTunnel");
		tunnel.transform.localPosition = new Vector3(60f, 10f, 0f);
		Box(tunnel, Vector3.zero, new Vector3(20f, 20f, 40f), true);
		tunnel.AddComponent<WindTunnel>().windForce = 20f;

		GameObject turret = Child(map, "Turret");
		turret.tag = "Enemy";
		// Layer 10, the same as the map's rock obstacle.
		turret.layer = 10;
		turret.transform.localPosition = new Vector3(80f, 0f, 80f);
		// The turret has neither a Seeker nor a CharacterController yet, so GuardBody adds both.
		GuardBody(turret);
		GuardTurret guardTurret = turret.AddComponent<GuardTurret>();
		GuardFields(guardTurret, turret);
		guardTurret.turretAnimator = turret.AddComponent<Animator>();

		GameObject obstacle = Child(map, "Rock");
		obstacle.tag = "RandomGliderObstacles";
		obstacle.layer = 10;
		obstacle.transform.localPosition = new Vector3(-60f, 10f, -20f);
		// A solid 10 x 20 x 10 rock spanning y 0..20.
		Box(obstacle, Vector3.zero, new Vector3(10f, 20f, 10f), false);

		GameObject bird = Child(map, "Bird");
		bird.tag = "Enemy";
		bird.transform.localPosition = new Vector3(40f, 10f, -40f);
		// A 2 x 2 x 2 trigger on the bird.
		Box(bird, Vector3.zero, new Vector3(2f, 2f, 2f), true);
		bird.AddComponent<Animator>();
		bird.AddComponent<BirdMovement>();

		// The area the glider may fly in: PlayerMovement reports leaving it, the warning shows outside.
		GameObject border = Child(map, "BorderZone");
		border.tag = "BorderZone";
		border.transform.localPosition = new Vector3(0f, 10f, 0f);
		// Centred at y 10, the zone covers x and z -200..200 and y -10..30.
		Box(border, Vector3.zero, new Vector3(400f, 40f, 400f), true);
		return map;
	}

	static GameObject ScoutDronePrefab()
	{
		GameObject drone = Drone("ScoutDrone", 1f);
		drone.tag = "Enemy";
		// Placed at the glider's flying height of 10.
		drone.transform.position = new Vector3(0f, 10f, 0f);
		ScoutDrone scout = drone.AddComponent<ScoutDrone>();
		scout.speed = 400f;
		scout.myAudio = Clip();
		scout.suckingAudio = Clip();
		scout.callHelpAudio = Clip();
		scout.vortexParticle = Prefab("ScoutVortex");
		DroneEnemy enemy = drone.AddComponent<DroneEnemy>();
		enemy.graphicParent = drone.transform.Find("GraphicParent");
		enemy.bumpDistance = 2f;
		enemy.bumpDuration = 0.2f;
		// One collision clip for the scout, against two for the glider player.
		enemy.collisionAudio = Clips(1);
		return drone;
	}

	static GameObject GuardDronePrefab()
	{
		GameObject drone = Drone("GuardDrone", 1f);
		drone.tag = "Enemy";
		GuardBody(drone);
		GuardDrone guard = drone.AddComponent<GuardDrone>();
		guard.speed = 600f;
		GuardFields(guard, drone);
		return drone;
	}

	/// <summary>
	/// Adds only what the object lacks. The guard drone already has both from Drone, so it gains
	/// just the LineRenderer. The turret gets a CharacterController whose centre is the only value
	/// set.
	/// </summary>
	static void GuardBody(GameObject drone)
	{
		if (drone.GetComponent<Seeker>() == null)
			drone.AddComponent<Seeker>();
		if (drone.GetComponent<CharacterController>() == null)
		{
			CharacterController controller = drone.AddComponent<CharacterController>();
			controller.center = new Vector3(0f, 1f, 0f);
		}
		drone.AddComponent<LineRenderer>();
	}

	static void GuardFields(GuardDrone guard, GameObject drone)
	{
		guard.myAudio = Clip();
		GameObject origin = Child(drone, "Origin");
		// The shot origin sits 1 up and 1 forward of the guard.
		origin.transform.localPosition = new Vector3(0f, 1f, 1f);
		guard.origin = origin.transform;
		// One shot template shared by the guard drone and the turret of every map.
		guard.shotPrefab = ShotPrefab();
	}

	static GameObject shot;

	/// <summary>
	/// Built on the first call and returned afterwards. Build clears the cache so a new scene gets
	/// its own.
	/// </summary>
	static GameObject ShotPrefab()
	{
		if (shot != null)
			return shot;
		shot = Prefab("Shot");
		SphereCollider collider = shot.AddComponent<SphereCollider>();
		collider.isTrigger = true;
		collider.radius = 0.5f;
		GuardDroneShot script = shot.AddComponent<GuardDroneShot>();
		script.explosionAudio = Clip();
		script.crashSounds = Clips(2);
		script.hitParticles = Prefab("ShotHit");
		script.hitParticlesSmall = Prefab("ShotHitSmall");
		return shot;
	}

	static GameObject HarvesterDronePrefab()
	{
		// The largest drone radius, 3.
		GameObject drone = Drone("HarvesterDrone", 3f);
		drone.tag = "Enemy";
		HarvesterDrone harvester = drone.AddComponent<HarvesterDrone>();
		harvester.speed = 300f;
		harvester.myAudio = Clip();
		harvester.harvestingBuildUp = Clip();
		harvester.harvestingLoop = Clip();
		// The vortex child starts inactive.
		harvester.harvestObject = Child(drone, "Vortex", false);
		return drone;
	}

	// ======================================================================================= tutorial

	/// <summary>
	/// The tutorial map (instantiated at z = 75): one plate with the party on it and a city gate at
	/// its end, which ends the tutorial.
	/// </summary>
	static GameObject BuildTutorialPrefab()
	{
		GameObject tutorial = Prefab("Tutorial");
		// The same ground as Plate: solid, 150 x 150, its top at y 0.
		Box(tutorial, new Vector3(0f, -0.5f, 0f), new Vector3(PlateWidth, 1f, PlateWidth), false);
		GameObject gate = Child(tutorial, "City");
		// At local x 60, the 20-wide gate covers x 50..70 at the plate's east end. The party
		// starting at x -50 walks 100 units to reach it.
		gate.transform.localPosition = new Vector3(60f, 0f, 0f);
		Box(gate, new Vector3(0f, 2f, 0f), new Vector3(20f, 4f, PlateWidth), true);
		gate.AddComponent<CityTrigger>();
		BuildParty(tutorial, new Vector3(-50f, 0f, 0f));
		return tutorial;
	}

	// ======================================================================================= helpers

	/// <summary>An inactive scene root; it comes alive when Build activates it.</summary>
	static GameObject Root(string name, bool ui = false)
	{
		// The ui flag adds a RectTransform, which Size needs.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Deactivated at once, so components added later do not wake until Build activates the
		// root.
		go.SetActive(false);
		return go;
	}

	/// <summary>A prefab template under Host.PrefabHolder.</summary>
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		// Parented with the world position kept, unlike Child and Panel.
		go.transform.SetParent(Host.PrefabHolder.transform);
		return go;
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Parented with local values kept, so the local positions set afterwards are relative to
		// the parent.
		go.transform.SetParent(parent.transform, false);
		if (!active)
			go.SetActive(false);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A UI object (with a RectTransform) under parent.</summary>
	static GameObject Panel(GameObject parent, string name)
	{
		// Created with a RectTransform so that Size and the UI components can work on it.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A full-screen panel for an Interface.</summary>
	static GameObject ScreenPanel(GameObject canvas, string name)
	{
		GameObject go = Panel(canvas, name);
		Size(go, 1280, 720);
		return go;
	}

	static void Size(GameObject go, float width, float height)
	{
		// Only objects made with a RectTransform may be passed: a Panel, a UI Root or the item
		// icon.
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}

	static Text Label(GameObject parent, string name, string text)
	{
		// The text sits on its own child object under the given name.
		Text label = Panel(parent, name).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Btn(GameObject parent, string name, string label)
	{
		GameObject go = Panel(parent, name);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		// The label child is always named "Text", which LocalizedBtn looks up.
		Label(go, "Text", label);
		return button;
	}

	/// <summary>A button whose label LocalizeMe takes from the current language's strings.</summary>
	static void LocalizedBtn(GameObject parent, string name, string key)
	{
		// Finds the button's "Text" child and puts the localization key on it.
		Btn(parent, name, "").transform.Find("Text").gameObject.AddComponent<LocalizeMe>().key = key;
	}

	static GameObject Icon(GameObject parent, string name)
	{
		GameObject go = Panel(parent, name);
		go.AddComponent<Image>();
		return go;
	}

	static HealthSlider HSlider(GameObject parent, string name)
	{
		GameObject go = Panel(parent, name);
		go.AddComponent<Slider>();
		HealthSlider slider = go.AddComponent<HealthSlider>();
		// A Slider plus the health script, with a "Value" label for the percentage.
		slider.percentText = Label(go, "Value", "");
		return slider;
	}

	static WaterSlider WSlider(GameObject parent, string name)
	{
		GameObject go = Panel(parent, name);
		go.AddComponent<Slider>();
		WaterSlider slider = go.AddComponent<WaterSlider>();
		slider.percentText = Label(go, "Value", "");
		return slider;
	}

	/// <summary>Inactive world objects under the Backgrounds root, for the screens to switch on.</summary>
	static GameObject[] Backgrounds(string name, int count)
	{
		GameObject[] result = new GameObject[count];
		for (int i = 0; i < count; i++)
			result[i] = Child(backgrounds, name + i, false);
		return result;
	}

	static Sprite[] Sprites(int count)
	{
		Sprite[] result = new Sprite[count];
		for (int i = 0; i < count; i++)
			result[i] = new Sprite();
		return result;
	}

	static AudioClip Clip()
	{
		AudioClip clip = new AudioClip();
		// Each placeholder clip lasts one second.
		clip.length = 1f;
		return clip;
	}

	static AudioClip[] Clips(int count)
	{
		AudioClip[] result = new AudioClip[count];
		for (int i = 0; i < count; i++)
			result[i] = Clip();
		return result;
	}
}
