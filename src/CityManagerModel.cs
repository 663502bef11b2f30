/*
 * Model of the city screen. When a city is reached from the map it empties the shop, stocks it for
 * the desert just finished and picks the desert types offered at the exits. After a deportation
 * the city comes back with the shop stock saved when the player left it (SaveFile.RecordCity). The
 * exits come from the game's hash, so the same city offers the same deserts again.
 */
public class CityManagerModel {
	private IGameMasterModel gmm;
	private CityView view;

	/// <summary>
	/// One desert type per exit image of the view; CityView.ButtonDesert indexes it.
	/// </summary>
	public GenerationManager.DesertType[] desertExits;

	public CityManagerModel(IGameMasterModel gmm, CityView cv) {
		this.gmm = gmm;
		view = cv;
		cv.SetModel(this);
	}

	public void PrepareCity(int desertNumber) {
		view.Reset();
		view.GenerateShopItems(desertNumber);
		ChooseExits(desertNumber);
	}

	/// <summary>
	/// The desert number is not advanced by a deportation, so this city's exits are the same as on
	/// the first visit.
	/// </summary>
	public void LoadCity(int desertNumber) {
		view.Reset();
		view.LoadShop(SaveFile.current.CityShop);
		ChooseExits(desertNumber);
	}

	private void ChooseExits(int desertNumber) {
		int typeCount = System.Enum.GetValues(typeof(GenerationManager.DesertType)).Length;
		desertExits = new GenerationManager.DesertType[view.desertImages.Length];

		// The hash picks the first exit's type and the next exits follow in enum order, so up to
		// three exits offer different deserts. Input 300+n is used by no other city call (the shop
		// takes 155 to 174).
		int first = (int)(gmm.GenerationManager.ReturnHash(300 + desertNumber) % (uint)typeCount);
		for(int i = 0; i < desertExits.Length; i++) {
			desertExits[i] = (GenerationManager.DesertType)((first + i) % typeCount);
		}
	}
}
