/// <summary>
/// The storage upgrade window: the storage's capacity, the capacity after the upgrade and the materials it takes
/// (each with the count held), filled in when it opens; its upgrade button upgrades the storage or, when materials
/// are short, lists what is missing.
/// </summary>
public class StoreInc : GameWindow
{
	public static StoreInc instance;
	public UILabel capacityLabel, nextCapacityLabel;
	public HintItem[] materials;
	public ButtonClick upgradeButton;

	void Awake()
	{
		instance = this;
		upgradeButton.clickAction = upgrade;
	}

	void OnEnable()
	{
		EntityStorage storage = EntityStorage.instance;
		capacityLabel.text = storage.capacity.ToString();
		nextCapacityLabel.text = storage.nextCapacity.ToString();
		GUID.ShowHintItems(materials, storage.needMaterials);
	}

	void upgrade()
	{
		EntityStorage storage = EntityStorage.instance;
		if (storage.upGrade())
			visible = false;
		else
			GUID.instance.notEnought(storage.needMaterials, storage, "storeUp");
	}
}
