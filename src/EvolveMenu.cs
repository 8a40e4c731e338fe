/*
 * A popup that upgrades a hangar tank. It either moves the tank to its next modification (the
 * `premium` level) or, at the highest modification, moves it to a unit of the next tier picked
 * from a list of offers. `Show` creates the menu and hands `PreInit` to `Init`. `PreInit` adds one
 * swipe item per hangar unit, sorted by falling power, and centers on the given unit. The
 * centering component reports index changes to `OnIndexUpdateInTable`, which runs `ScrollUnits`
 * and then `SetData`, and `SetData` rebuilds every panel. The fields `currentUnit`,
 * `nextSelectedUnit` and `offersData` are shared by all the update methods, and `SetData` resets
 * the last two before filling them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EvolveMenu : UIMenu
{
	public GameObject tankPrefab;
	public GameObject eliteTankPrefab;
	public GameObject tankTierPrefab;
	public GameObject requiredItemPrefab;
	public GameObject swipeItemPrefab;

	public UILabel labelTitle;
	
	public UITexture currentUnitIcon;	
	public UISprite currentUnitTie;	
	public UISprite currentUnitTieBg;
    public UILabel labelCurrentUnitType;
    public UILabel labelCurrentUnitName;
    
    public UITexture nextUnitIcon;	
	public UISprite nextUnitTie;	
	public UISprite nextUnitTieBg;
    public UILabel labelNextUnitType;	
    public UILabel labelNextUnitName;	
    public UILabel labelNextUnitPower;

	public GameObject rulesContainer;
    public GameObject unitsContainer;

    public UIGrid gridRequiredActions;
    public GameObject iconDiscountFor;
    public GameObject iconRequiredBuildingHq;
    public GameObject iconRequiredUpgrades;
    public GameObject iconComponentsRequired;
    public GameObject iconIsElite;

    public UIGrid gridRequiredItems;

	public UITable unitsTable;
    public UIScrollView unitsScrollView;

	public UIGrid swipeGrid;
	public UIWrapContentExt swipeWrapContent;

    public ProgressBar progressBar1;
    public ProgressBar progressBar2;
    public ProgressBar progressBar3;
    public ProgressBar progressBar4;

    public EvolveHintMenu hint;
                                                             
    public Color colorNextUnitColorBetter;
    public Color colorNextUnitColorLess;

    /// <summary>
    /// The hangar unit on display. It is replaced by `SetData` and by the result of a successful
    /// modification or tier change, and the update methods read it directly.
    /// </summary>
    private Tanks.HangarUnit currentUnit;                                                             
    /// <summary>
    /// The target of the next upgrade: the next modification, or the offer chosen in the list. It
    /// is null until one is picked, and `OnResourcesChanged` and `OnBtnClickImprove` do nothing
    /// with it while it is null.
    /// </summary>
    private Tanks.DefaultUnit nextSelectedUnit;
    /// <summary>
    /// Offers grouped by category, from `ListNewTierOffers`. Only `UpdateNextUnitsOffers` fills it,
    /// so on the modification path it stays null after `SetData` clears it.
    /// </summary>
    private Dictionary<EvolveService.Category, List<Tanks.DefaultUnit>> offersData;                
    
    /// <summary>
    /// Hangar units sorted by falling power. The index of each unit matches the swipe item built
    /// for it in `PreInit`, which lets `ScrollUnits` map a centered index back to a unit.
    /// </summary>
    private List<Tanks.HangarUnit> hangarUnits;                                                                                          

    /// <summary>
    /// Caller callback, invoked with the new unit after a swipe or a successful upgrade. It is
    /// checked for null before each call.
    /// </summary>
    private Action<Tanks.HangarUnit> onChangeUnit;


    /// <summary>
    /// Sprite names looked up by a unit's `premium` value. Only the keys 0, 1 and 2 are present,
    /// and the same value indexes `ModificationColors`.
    /// </summary>
    public static readonly Dictionary<int, string> ClassImages = new Dictionary<int, string>
    {
        {
            0,
            "class_basic_01"
        },
        {
            1,
            "class_modified_01"
        },
        {
            2,
            "class_elite_01"
        }
    };

    /// <summary>
    /// Colors indexed by `premium`, parallel to `ClassImages`. They tint the type label and the
    /// background behind the class sprite.
    /// </summary>
    public static readonly Color[] ModificationColors = new Color[]
    {
        new Color32(0x59, 0x5C, 0x2E, 0xff),
        new Color32(0x8b, 0x99, 0xa2, 0xff),
        new Color32(0xdf, 0xb4, 0x4e, 0xff)
    };

    /// <summary>
    /// Creates the popup, stores the caller's callback, and passes `PreInit` to `Init` as a
    /// callback instead of running it here.
    /// </summary>
    public static EvolveMenu Show(Tanks.HangarUnit currentUnit, Action<Tanks.HangarUnit> onChangeUnit)
	{
        var ui = UIMenu.Create<UIRoot, EvolveMenu>("GUI/popups/evolve/EvolveMenu", Vector4.zero);	
		var menu = ui.GetComponent<EvolveMenu>();
        menu.onChangeUnit = onChangeUnit;
		// The lambda captures the `currentUnit` argument, so `PreInit` receives the unit the
		// caller asked for.
		menu.Init(() => menu.PreInit(currentUnit));
        return menu;
    }

	/// <summary>
	/// The subscriptions added here are removed again in `OnDestroy`, so a destroyed menu is no
	/// longer called back.
	/// </summary>
	void Awake()
	{
		swipeGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate += OnIndexUpdateInTable;
        Query.onMoneyChanged += OnResourcesChanged;
	}

	void OnDestroy()
	{
		swipeGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate -= OnIndexUpdateInTable;
        Query.onMoneyChanged -= OnResourcesChanged;
	}

    /// <summary>
    /// Rebuilds the requirement rows when money changes, so the have/need counts stay current.
    /// </summary>
    void OnResourcesChanged()
    {
        if (nextSelectedUnit != null)
        {
            UpdateCurrentUnitRequirements(nextSelectedUnit, currentUnit.unit);
        }
    }

	/// <summary>
	/// Builds the swipe strip. The items are empty prefabs, and only their count and order matter,
	/// because they line up with the indexes of `hangarUnits`.
	/// </summary>
	private void PreInit(Tanks.HangarUnit hangarUnit)
	{
		hangarUnits = new List<Tanks.HangarUnit>(Query.instance.GetHangar());
		// Comparing `u2` to `u1` sorts by falling power. For example, units of power 300 and 500
		// end up as 500 and then 300.
		hangarUnits.Sort((u1, u2) => u2.power.CompareTo(u1.power));

        // Old items are cleared first, so a repeated call never leaves more items than hangar
        // units.
        UIUtility.ClearUIGridOrTable(swipeGrid.transform);

		hangarUnits.ForEach(unit => NGUITools.AddChild(swipeGrid.gameObject, swipeItemPrefab));

		swipeGrid.Reposition();

		// `FindIndex` uses `==`, so it finds the given object itself and returns -1 when that unit
		// is not in the hangar.
		int index = hangarUnits.FindIndex(tank => tank == hangarUnit);
		swipeGrid.GetComponent<UICenterOnChildExt>().CenterOn(index, false);
	}

	/// <summary>
	/// Refreshes the whole menu for one hangar unit. It clears the selected target and the offers,
	/// reads the unit's config, and takes the modification branch or the offers branch depending on
	/// whether the unit is at maximum modification.
	/// </summary>
	private void SetData(Tanks.HangarUnit currentUnit)
	{
		this.currentUnit = currentUnit;
        this.nextSelectedUnit = null;
        offersData = null;

        // The list is rebuilt here too, so after an upgrade changes the hangar, swipe indexes map
        // to the current units.
        hangarUnits = new List<Tanks.HangarUnit>(Query.instance.GetHangar());
        hangarUnits.Sort((u1, u2) => u2.power.CompareTo(u1.power));

		var currentConfig = EvolveService.Instance.GetCurrentConfig(currentUnit.unit.id);
        // The target is the config one `premium` step higher. For example, a unit at `premium` 0
        // maps to its config at `premium` 1.
        var nextUnit = EvolveService.Instance.GetConfigByModification(currentConfig, currentConfig.premium + 1);

        var isMaxModification = EvolveService.Instance.IsMaxModification(currentConfig);

        rulesContainer.SetActive(!isMaxModification);
        unitsContainer.SetActive(isMaxModification);

        // `UpdateCurrentUnit` reads the `currentUnit` field for the name label, so that field must
        // already be set on the line above.
        UpdateCurrentUnit(currentUnit);

        if (!isMaxModification)
        {
            nextSelectedUnit = nextUnit;
            // `UpdateNextUnit` also writes `labelTitle` in the tier-change wording. The assignment
            // below must come after it so that the modification wording wins.
            UpdateNextUnit(nextUnit);
            labelTitle.text = string.Format(Localization.Get("evolveMenu.labelChangeModification"),
                currentUnit.GetName(null),
                Tanks.Heap.romanTierSymbols[nextUnit.premium + 1]);
            UpdateNextUnitStats(nextUnit, currentUnit);
            // Requirements are measured against the current config, the same pair that
            // `ChangeModification` charges.
            UpdateCurrentUnitRequirements(nextUnit, currentConfig);
        }
        else
        {
            // Builds the offer list, which also picks the first offer as `nextSelectedUnit` and
            // fills the stat and requirement panels.
            UpdateNextUnitsOffers(currentConfig);
        }
	}

	/// <summary>
	/// Both scroll buttons only move the centering component. The unit itself changes when that
	/// component reports the new index.
	/// </summary>
	public void OnBtnClickScrollLeft()
	{
		Debug.Log("OnBtnClickScrollLeft");
		swipeGrid.GetComponent<UICenterOnChildExt>().ScrollLeft();
	}

	public void OnBtnClickScrollRight()
	{
		Debug.Log("OnBtnClickScrollRight");
		swipeGrid.GetComponent<UICenterOnChildExt>().ScrollRight();
	}

    /// <summary>
    /// Reads the maximum-modification state from the service again instead of relying on which
    /// container is visible. At maximum modification, nothing happens until an offer is selected.
    /// </summary>
    public void OnBtnClickImprove()
    {
        Debug.Log("OnBtnClickImprove!");
        var currentConfig = EvolveService.Instance.GetCurrentConfig(currentUnit.unit.id);
        var isMaxModification = EvolveService.Instance.IsMaxModification(currentConfig);

        if (!isMaxModification)
        {
            ChangeModification();
        }
        else if (nextSelectedUnit != null)
        {
            ChangeTier(nextSelectedUnit);
        }
    }

    /// <summary>
    /// Requests the next modification. Unlike `ChangeTier`, it applies no discount and checks no
    /// gold before sending the request.
    /// </summary>
    private void ChangeModification()
    {
        Debug.Log("ChangeModification!");
        var currentConfig = EvolveService.Instance.GetCurrentConfig(currentUnit.unit.id);
        var nextUnit = EvolveService.Instance.GetConfigByModification(currentConfig, currentConfig.premium + 1);
        // The cost is the difference between the current config's requirements and the target's
        // requirements.
        var subtotal = EvolveService.Instance.SubtractRequirements(EvolveService.Instance.GetRequirements(currentConfig),
            EvolveService.Instance.GetRequirements(nextUnit));

        // The wait screen is shown before the asynchronous call, and both the success and the
        // error callback hide it.
        ActionScreen.Show(Localization.Get("WAIT"), string.Empty);

        EvolveService.Instance.ChangeModification(Query.instance.CurrentUser, currentUnit, subtotal, null,
            result =>
            {
                // On success: clear the target, notify the hangar, adopt the returned unit, and
                // tell the caller, all before `SetData`, which reads `currentUnit`.
                nextSelectedUnit = null;
                Query.instance.HangarChanged();
                currentUnit = result;
                if (onChangeUnit != null)
                {
                    onChangeUnit(result);
                }
                SetData(currentUnit);
                ActionScreen.Hide();
                // Runs after the menu has been rebuilt for the new unit and the wait screen has
                // closed.
                UIUndoService.Instance.ExecuteAndUnregisterNextAction();

                ShopPurchaseComplete.ShowTank(result, Localization.Get("evolveMenu.improvedSuccessfully"));
            },
            error =>
            {
                // A failure leaves the menu state untouched and shows the localized error key.
                ActionScreen.Hide();
                WarningMenu.Show(Localization.Get(error.ErrorKey), string.Empty, "Ok", null);
            });
    }

    /// <summary>
    /// Requests a move to another tier's unit. It computes the same cost shown by
    /// `UpdateCurrentUnitRequirements` and stops with a shop prompt when the player has too little
    /// gold.
    /// </summary>
    private void ChangeTier(Tanks.DefaultUnit nextUnit)
    {
        Debug.Log("ChangeTier!");
        var currentConfig = EvolveService.Instance.GetCurrentConfig(currentUnit.unit.id);
        var subtotal = EvolveService.Instance.SubtractRequirements(EvolveService.Instance.GetRequirements(currentConfig),
            EvolveService.Instance.GetRequirements(nextUnit));

        // The 50 discount applies when the current config is an elite modification. This is the
        // same rule as in `UpdateCurrentUnitRequirements`, so the displayed cost matches the
        // charged one.
        if (IsDiscountAvailable(currentConfig))
        {
            EvolveService.Instance.ApplyDiscountForRequirements(ref subtotal, 50);
        }

        // Gold can have two parts: one for the remaining requirements when `IsGoldRequiredByClass`
        // is true, and one per tier when `IsGoldRequiredByChangeTier` is true. Their sum is
        // charged.
        var goldPrice = EvolveService.Instance.IsGoldRequiredByClass(nextUnit, offersData)
            ? EvolveService.Instance.GetGoldPriceByRequirements(subtotal)
            : 0;

        goldPrice += EvolveService.Instance.IsGoldRequiredByChangeTier(currentConfig, nextUnit)
                ? EvolveService.Instance.GetGoldPriceByTier(nextUnit)
                : 0;

        // With `goldPrice` 0 no check is made. Otherwise the player is offered the gold screen and
        // no request is sent.
        if (goldPrice > 0 && Query.instance.CurrentUser.gold < goldPrice)
        {
            var content = string.Format(Localization.Get("ERRINSUFFICIENTRESOURCES_PARAM"),
                Query.instance.PreparePriceDataStringParameters(goldPrice, 0));
            var title = Localization.Get("ACTION");
            DialogScreen.Show(content, title, () => MainScreen.instance.ShowGold(), null,
                Localization.Get("YES"), Localization.Get("NO"));
            return;
        }

        ActionScreen.Show(Localization.Get("WAIT"), string.Empty);

        // The computed `goldPrice` is passed along with the discounted `subtotal`, so the server
        // request uses the same figures the menu displayed.
        EvolveService.Instance.ChangeTier(Query.instance.CurrentUser, currentUnit, nextUnit, subtotal, goldPrice, null,
            result =>
            {
                nextSelectedUnit = null;
                Query.instance.HangarChanged();
                currentUnit = result;
                if (onChangeUnit != null)
                {
                    onChangeUnit(result);
                }
                SetData(currentUnit);
                ActionScreen.Hide();
                UIUndoService.Instance.ExecuteAndUnregisterNextAction();

                ShopPurchaseComplete.ShowTank(result, Localization.Get("evolveMenu.improvedSuccessfully"));
            },
            error =>
            {
                ActionScreen.Hide();
                WarningMenu.Show(Localization.Get(error.ErrorKey), string.Empty, "Ok", null);
            });
    }

    /// <summary>
    /// -1 means nothing is centered and is ignored. Otherwise the menu is rebuilt for the unit at
    /// that index, and only then is the caller notified.
    /// </summary>
    private void ScrollUnits(int index)
    {
        if (index > -1)
        {
            SetData(hangarUnits[index]);
            if (onChangeUnit != null)
            {
                onChangeUnit(hangarUnits[index]);
            }
        }
    }

    /// <summary>
    /// Click handler for an offer. It records the target and refreshes the next-unit, requirement
    /// and stat panels without rebuilding the list.
    /// </summary>
    private void OnSelectNextUnit(Tanks.DefaultUnit nextUnit)
    {
        nextSelectedUnit = nextUnit;
        UpdateNextUnit(nextUnit);
        UpdateCurrentUnitRequirements(nextUnit, currentUnit.unit);
        UpdateNextUnitStats(nextUnit, currentUnit);
    }

    /// <summary>
    /// Elite modification is the single test for both the discount and the elite marker, applied to
    /// the current or the next unit depending on the caller.
    /// </summary>
    private bool IsDiscountAvailable(Tanks.DefaultUnit unit)
    {
        return EvolveService.Instance.IsEliteModification(unit);
    }

    /// <summary>
    /// Shows icon, name, type and class colors for the current unit. It also toggles the two
    /// containers, as `SetData` does.
    /// </summary>
    private void UpdateCurrentUnit(Tanks.HangarUnit hangarUnit)
    {

        var currentConfig = EvolveService.Instance.GetCurrentConfig(hangarUnit.unit.id);
        var isMaxModification = EvolveService.Instance.IsMaxModification(currentConfig);

        rulesContainer.SetActive(!isMaxModification);
        unitsContainer.SetActive(isMaxModification);

        // A texture from `DLCManager` is used first. When it is null, the same icon name is loaded
        // from `Resources` under `Textures/Tanks/`.
        currentUnitIcon.mainTexture = DLCManager.GetData<Texture>(hangarUnit.unit.GetIcon()) ??
                                      Resources.Load<Texture>("Textures/Tanks/" + hangarUnit.unit.GetIcon());

        // The name is read from the `currentUnit` field and not from the parameter. These match
        // because `SetData` assigns the field before calling this method.
        string unitFullName = currentUnit.GetName(null);
        // Names longer than `NameMaxLength` are cut. For example, a 20-character name becomes its
        // first 17 characters followed by "...".
        labelCurrentUnitName.text = unitFullName.Length <= NameMaxLength
	            ? unitFullName
	            : unitFullName.Substring(0, NameMaxLength) + "...";

        labelCurrentUnitType.text = hangarUnit.unit.GetTankType();
           
        // `premium` indexes both `ModificationColors` and `ClassImages`, so it has to be 0, 1 or
        // 2.
        labelCurrentUnitType.color = ModificationColors[currentConfig.premium];
        currentUnitTie.spriteName = ClassImages[currentConfig.premium];

        currentUnitTieBg.color = ModificationColors[currentConfig.premium];
    }

    /// <summary>
    /// Rebuilds the requirement grid and the status icons for moving from `currentDefaultUnit` to
    /// `nextUnit`, then loads the hint with the same facts. It is called from `SetData`,
    /// `OnResourcesChanged`, `OnSelectNextUnit` and `UpdateNextUnitsOffers`.
    /// </summary>
    private void UpdateCurrentUnitRequirements(Tanks.DefaultUnit nextUnit, Tanks.DefaultUnit currentDefaultUnit)
    {
        // Clearing first makes repeated calls, such as every money change, replace the rows rather
        // than add to them.
        UIUtility.ClearUIGridOrTable(gridRequiredItems.transform);

        var currentConfig = EvolveService.Instance.GetCurrentConfig(currentDefaultUnit.id);
        var subtotal = EvolveService.Instance.SubtractRequirements(EvolveService.Instance.GetRequirements(currentConfig),
            EvolveService.Instance.GetRequirements(nextUnit));

        // Same discount rule as `ChangeTier`, so the shown figures match what is charged.
        if (IsDiscountAvailable(currentDefaultUnit))
        {
            EvolveService.Instance.ApplyDiscountForRequirements(ref subtotal, 50);
        }

        // Only item and money requirements get a row. Other bonus types are skipped, and gold gets
        // its own row further down.
        foreach (var requirement in subtotal)
        {
            switch (requirement.type)
            {
                case Tanks.BonusType.Item:
                    var itemRequirement = NGUITools.AddChild(gridRequiredItems.gameObject, requiredItemPrefab);
                    gridRequiredItems.transform.parent.gameObject.BringForwardInParent(itemRequirement);
                    itemRequirement.GetComponent<EvolveRequiredItem>().SetData(requirement);
                    break;

                case Tanks.BonusType.Money:
                    var moneyRequirement = NGUITools.AddChild(gridRequiredItems.gameObject, requiredItemPrefab);
                    gridRequiredItems.transform.parent.gameObject.BringForwardInParent(moneyRequirement);
                    // The money row compares the user's current money with the required amount,
                    // truncated to an int.
                    moneyRequirement.GetComponent<EvolveRequiredItem>().SetMoneyData(Query.instance.CurrentUser.GetMoney(), (int)requirement.num);
                    break;

                default:
                    break;
            }
        }

        // `offersData` is null on the modification path, so `IsGoldRequiredByClass` receives null
        // there.
        var goldPrice = EvolveService.Instance.IsGoldRequiredByClass(nextUnit, offersData)
            ? EvolveService.Instance.GetGoldPriceByRequirements(subtotal)
            : 0;

        goldPrice += EvolveService.Instance.IsGoldRequiredByChangeTier(currentDefaultUnit, nextUnit)
                ? EvolveService.Instance.GetGoldPriceByTier(nextUnit)
                : 0;

        // The gold row is added only for a positive price. `SetGoldData` would hide it anyway at 0
        // or below.
        if (goldPrice > 0)
        {
            var goldRequirement = NGUITools.AddChild(gridRequiredItems.gameObject, requiredItemPrefab);                
            goldRequirement.GetComponent<EvolveRequiredItem>().SetGoldData(Query.instance.CurrentUser.gold, goldPrice);
        }

        gridRequiredItems.Reposition();

        // One icon marks that the current unit grants the discount; the other marks that the
        // target is elite.
        iconDiscountFor.SetActive(IsDiscountAvailable(currentDefaultUnit));
        iconIsElite.SetActive(IsDiscountAvailable(nextUnit));

        int hqLevelRequired, currentHqLevel;
        // The out values are the required and the current HQ level, and they are passed to the
        // hint below.
        var isHqLevelRequired = EvolveService.Instance.IsHqLevelRequired(nextUnit, out hqLevelRequired, out currentHqLevel);
        iconRequiredBuildingHq.SetActive(isHqLevelRequired);

        // Upgrades count as required while fewer are set than are available. For example, 3 set of
        // 5 available turns the icon on.
        var isUpgradesLevelRequired = (this.currentUnit.GetUpgradesSet() < this.currentUnit.GetUpgradesAvailable());
        iconRequiredUpgrades.SetActive(isUpgradesLevelRequired);

        // True when the user lacks the required items; it turns the components-required icon on.
        var isLackingRequirements = !EvolveService.Instance.HasRequirements(Query.instance.CurrentUser, subtotal);
        iconComponentsRequired.gameObject.SetActive(isLackingRequirements);

        // Repositioned after the icons are toggled, so the grid lays out the set that is now
        // active.
        gridRequiredActions.Reposition();

        // The hint receives the same flags and levels the icons show. It is then closed so it
        // starts hidden until `ShowStatusHint` opens it.
        hint.SetData(IsDiscountAvailable(nextUnit), IsDiscountAvailable(currentDefaultUnit),
            currentHqLevel, hqLevelRequired, this.currentUnit.GetUpgradesSet(), this.currentUnit.GetUpgradesAvailable(),
            isLackingRequirements);
        hint.Close();
    }
    
    /// <summary>
    /// Fills the target panel: localized name, icon, type, class colors, the `cost` value in the
    /// power label, and a title in the tier-change wording using `nextUnit.tier`.
    /// </summary>
    private void UpdateNextUnit(Tanks.DefaultUnit nextUnit)
    {
        var unitFullName = Localization.Get(nextUnit.GetLocaleName());

        nextUnitIcon.mainTexture = DLCManager.GetData<Texture>(nextUnit.GetIcon()) ??
                                   Resources.Load<Texture>("Textures/Tanks/" + nextUnit.GetIcon());
        // Uses the same 17-character truncation as the current unit's name.
        labelNextUnitName.text = unitFullName.Length <= NameMaxLength
		        ? unitFullName
		        : unitFullName.Substring(0, NameMaxLength) + "...";

        labelNextUnitType.text = nextUnit.GetTankType();

        labelNextUnitType.color = ModificationColors[nextUnit.premium];
        nextUnitTie.spriteName = ClassImages[nextUnit.premium];
        nextUnitTieBg.color = ModificationColors[nextUnit.premium];
        labelNextUnitPower.text = string.Empty + nextUnit.cost;
        // `SetData` overwrites this title for modification targets, so it remains only for tier
        // changes.
        labelTitle.text = string.Format(Localization.Get("evolveMenu.labelChangeTier"), currentUnit.GetName(null), Tanks.Heap.romanTierSymbols[nextUnit.tier]);
    }

    /// <summary>
    /// Scales raw stats to progress-bar fractions. For example, a stat of 75 becomes 0.75.
    /// </summary>
    public const float Coef = 0.01f;
    /// <summary>
    /// Longest unit name shown in full before it is cut and "..." is appended.
    /// </summary>
    private const int NameMaxLength = 17;

    /// <summary>
    /// Compares four stats of the current unit with those of the target. The parameter
    /// `currentUnit` hides the field of the same name.
    /// </summary>
    private void UpdateNextUnitStats(Tanks.DefaultUnit nextUnit, Tanks.HangarUnit currentUnit)
    {
        var currentAttack = TankStats.GetAttackStat(currentUnit);
	    var currentDefence = TankStats.GetDefenceStat(currentUnit);
	    var currentAiming = TankStats.GetAimingStat(currentUnit);
	    var currentManev = TankStats.GetManevStat(currentUnit);

        // The target's attack is computed with its default shell, because it is a config and not
        // an equipped hangar unit.
        var shellDefault = Query.instance.GetDefaultShell(nextUnit);
        var nextAttack = TankStats.GetAttackStat(nextUnit, shellDefault);
        var nextDefence = TankStats.GetDefenceStat(nextUnit);
        var nextAiming = TankStats.GetAimingStat(nextUnit);
        var nextManev = TankStats.GetManevStat(nextUnit);

		// Each bar gets the scaled current value and the target value rounded to a whole number.
		progressBar1.UpdateDoubleProgress((float)currentAttack * Coef, Math.Round(nextAttack));
		progressBar2.UpdateDoubleProgress((float)currentDefence * Coef, Math.Round(nextDefence));
		progressBar3.UpdateDoubleProgress((float)currentAiming * Coef, Math.Round(nextAiming));
		progressBar4.UpdateDoubleProgress((float)currentManev * Coef, Math.Round(nextManev));

		// Each bar is then given the scaled target and the scaled current value for comparison.
		progressBar1.UpdateBetterProgress((float)nextAttack * Coef, (float)currentAttack * Coef);
		progressBar2.UpdateBetterProgress((float)nextDefence * Coef, (float)currentDefence * Coef);
		progressBar3.UpdateBetterProgress((float)nextAiming * Coef, (float)currentAiming * Coef);
		progressBar4.UpdateBetterProgress((float)nextManev * Coef, (float)currentManev * Coef);

        // Values are truncated to int before comparing, so a tie counts as better. For example,
        // 80.6 against 80.2 compares 80 with 80 and picks `colorNextUnitColorBetter`.
        progressBar1.labelValue.color = (int)currentAttack > (int)nextAttack
            ? colorNextUnitColorLess
            : colorNextUnitColorBetter;

        progressBar2.labelValue.color = (int)currentDefence > (int)nextDefence
            ? colorNextUnitColorLess
            : colorNextUnitColorBetter;

        progressBar3.labelValue.color = (int)currentAiming > (int)nextAiming
            ? colorNextUnitColorLess
            : colorNextUnitColorBetter;

        progressBar4.labelValue.color = (int)currentManev > (int)nextManev
            ? colorNextUnitColorLess
            : colorNextUnitColorBetter;
    }

    /// <summary>
    /// Lists the next-tier units the player can move to, grouped by category, and builds one header
    /// plus one row per unit in `unitsTable`.
    /// </summary>
    private void UpdateNextUnitsOffers(Tanks.DefaultUnit currentConfig)
    {
        var user = Query.instance.CurrentUser;

        // The offers depend on the unit's type, its tier and whether it is an elite modification.
        offersData = EvolveService.Instance.ListNewTierOffers((int)currentConfig.type, currentConfig.tier,
            EvolveService.Instance.IsEliteModification(currentConfig));
        List<Tanks.DefaultUnit> recommendedClasses;
        if (offersData.TryGetValue(EvolveService.Category.RecommendedClass, out recommendedClasses))
        {
            // Recommended units of the current unit's own type come first, and the rest follow by
            // falling type value. For example, with current type 2, types 1, 2 and 3 order as 2,
            // 3, 1.
            recommendedClasses.Sort((u1, u2) =>
            {
                if (u1.type == currentConfig.type && u2.type != currentConfig.type)
                {
                    return -1;
                }

                if (u1.type != currentConfig.type && u2.type == currentConfig.type)
                {
                    return 1;
                }

                return ((int)u2.type).CompareTo((int)u1.type);
            });
        }

        UIUtility.ClearUIGridOrTable(unitsTable.transform);
        // Categories with no units get no header and no rows.
        foreach (var unitsPair in offersData)
        {
            if (unitsPair.Value.Count == 0)
            {
                continue;
            }

            var tierObject = NGUITools.AddChild(unitsTable.gameObject, tankTierPrefab);
            // The header names the tier above the current one.
            tierObject.GetComponent<EvolveTankTierRenderer>().SetData(unitsPair.Key, Tanks.Heap.romanTierSymbols[currentConfig.tier + 1]);
            var isFirst = true;
            foreach (var userConfig in unitsPair.Value)
            {
                // `offerUnit` is the unit captured by the row's click lambda.
                var offerUnit = userConfig;
                // Units in the elite category use the elite prefab.
                var unitObject = NGUITools.AddChild(unitsTable.gameObject, (unitsPair.Key == EvolveService.Category.EliteClass)
	                            ? eliteTankPrefab
	                            : tankPrefab);
                var requirements = EvolveService.Instance.GetRequirements(offerUnit);

                // The row receives whether the user already holds the unit's requirements, the
                // elite state of both units, and a flag set only on the first recommended unit.
                unitObject.GetComponent<EvolveTankRenderer>().SetData(offerUnit, EvolveService.Instance.HasRequirements(user, requirements),
                    EvolveService.Instance.IsEliteModification(offerUnit), EvolveService.Instance.IsEliteModification(currentUnit.unit),
                    (unitsPair.Key == EvolveService.Category.RecommendedClass) && isFirst, 
                    () => { OnSelectNextUnit(offerUnit);});

                // `SetData` cleared `nextSelectedUnit`, so the first row built is selected: its
                // toggle is turned on and the side panels are filled for it.
                if (nextSelectedUnit == null)
                {
                    nextSelectedUnit = offerUnit;
                    unitObject.GetComponent<UIToggle>().value = true;
                    UpdateNextUnit(nextSelectedUnit);
                    UpdateNextUnitStats(nextSelectedUnit, currentUnit);
                    UpdateCurrentUnitRequirements(nextSelectedUnit, currentUnit.unit);
                }

                isFirst = false;
            }
        }

        // The scroll view is reset once the table has laid out the new rows.
        unitsTable.onReposition = unitsScrollView.ResetPosition;
        unitsTable.Reposition();
    }

    /// <summary>
    /// Forwards the centered index from the swipe strip to `ScrollUnits`.
    /// </summary>
    void OnIndexUpdateInTable(int index, int size)
	{
		ScrollUnits(index);
	}

    /// <summary>
    /// Opens the hint only when `hint.hasHint` is true.
    /// </summary>
    public void ShowStatusHint()
    {
        if (hint.hasHint)
        {
            hint.Show();
        }
    }
}
