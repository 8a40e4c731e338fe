/*
 * Runs the shop popup, which has three tabs for reinforcements, crews and power-ups and one NGUI
 * grid that each tab clears and refills. Show creates the menu and passes SetData to Init; SetData
 * subscribes OnIndexUpdateInItemTable to the grid's centering callback, which then sets the paging
 * arrows each time a FillView method reports an index and size. Switching tabs goes through the
 * Show methods: the tab fields stop repeat work, the containers are toggled, the selection is
 * cleared, and the matching FillView method runs. Each FillView picks a default item and passes it
 * to a Select method, which keeps it and hands it to the detail container with a buy callback. Buy
 * handlers check limits and funds on Query.instance.CurrentUser, confirm where needed, send the
 * request, and on success update local state, show a completion popup and refill the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Tanks;

public class ShopMenu : UIMenu
{
	/// <summary>
	/// Holds both the main tab in tab and the crew sub-tab in crewTab. None means no tab is open
	/// yet, so the first Show call is never skipped by its early-return guard.
	/// </summary>
	private enum Tab
	{
		None,
		Tanks,
		Crews,
		PowerUps,
		CommonCrewTab,
		VeteranCrewTab
	}

	/// <summary>
	/// Sets the grid row width for small power-up pages. It also scales the class-to-tier unlock
	/// test in FillViewWithPowerUps.
	/// </summary>
	private const int POWER_UP_ITEMS_PER_LINE = 3;
	/// <summary>
	/// When this many power-up items or fewer are shown, the grid uses POWER_UP_ITEMS_PER_LINE per
	/// row. Above it, the items are split over two rows.
	/// </summary>
	private const int POWER_UP_ITEMS_PER_PAGE = 6;
	/// <summary>
	/// Index passed to GetSlotPrice for the power-up slot price.
	/// </summary>
	private const int POWER_UP_SLOT_PRICE_INDEX = 2;

	public GameObject shopTankPrefab;		
	public GameObject powerUpPrefab;
	public GameObject shopReinforcementPrefab;
	public GameObject shopNextReinforcementPrefab;

	public UIGrid uiGrid;
	public UIScrollView uiScrollView;

	public GameObject sectionNotAvailableContainer;
	public UILabel labelInfoSectionNotAvailable;

	public GameObject defaultViewContainer;

	public GameObject crewViewContainer;
	public ShopCrewBlockContainer commonCrewBlockContainer;
	public ShopCrewBlockContainer veteranCrewBlockContainer;
	public ShopCrewContainerRenderer crewContainer;

	public PowerUpsContainerRenderer powerUpsContainer;
	public ShopReinforcementContainerRenderer reinforcementsContainer;

	public UIButton buttonLeftArrow;
	public UIButton buttonRightArrow;

	public UILabel labelPowerUpPurchaseCount;

	public FilterButtonsGroup tabFilterButtonsGroup;
	public FilterButton filterButtonTanks;
	public FilterButton filterButtonCrews;
	public FilterButton filterButtonPowerUps;
	
	/// <summary>
	/// Passed to SlotLimitPopup when the hangar has no free slot, so that popup can lead the player
	/// to the hangar.
	/// </summary>
	private Action onBtnClickVisitHangar;

	/// <summary>
	/// Only ever assigned, never read.
	/// </summary>
	private DefaultUnit selectedTank;
	private PowerUp selectedPowerUp;
	/// <summary>
	/// Reinforcement whose details and buy button are shown, set through SelectReinforcement. The
	/// purchase callbacks read this field, not a captured copy, so changing the selection while a
	/// request is pending changes which offer they credit.
	/// </summary>
	private BlindBuy selectedReinforcement;
	/// <summary>
	/// Grid item whose UpdateOnPurchase is called after a power-up is bought. It is cleared on each
	/// power-up refill and set again by either power-up Select method.
	/// </summary>
	private ShopPowerUpItemRenderer selectedShopPowerUpItemRenderer;

	/// <summary>
	/// Last opened main tab. The Show methods return early when asked for the tab already in this
	/// field.
	/// </summary>
	private ShopMenu.Tab tab = ShopMenu.Tab.None;
	/// <summary>
	/// Crew sub-tab currently shown. It is reset to None when another main tab opens, so reopening
	/// Crews refreshes the common crew details again.
	/// </summary>
	private ShopMenu.Tab crewTab = ShopMenu.Tab.None;

	public static ShopMenu Show( Action onBtnClickVisitHangar = null )
	{
		// Builds the menu from the prefab at this resource path. The Vector4 argument is passed as
		// zero.
		GameObject menu = UIMenu.Create<UIRoot, ShopMenu>( "GUI/popups/shop/ShopMenu", Vector4.zero );
		ShopMenu controller = menu.GetComponent<ShopMenu>();

		controller.onBtnClickVisitHangar = onBtnClickVisitHangar;
		// SetData is handed to Init rather than called here, so the grid callback is hooked on the
		// schedule Init chooses.
		controller.Init( controller.SetData );

		return controller;
	}

	private void SetData( )
	{
		// Uses += so other listeners on the same UICenterOnChildExt keep working. Each later
		// direct call to onIndexUpdate reaches OnIndexUpdateInItemTable.
		uiGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate += OnIndexUpdateInItemTable;
	}
	
	public void OnBtnClickShowTanks()
	{
		// The tanks filter button opens the reinforcement list.
		ShowReinforcements();
	}

	public void OnBtnClickShowCrews()
	{
		ShowCrews();
	}

	public void OnBtnClickShowPowerUps()
	{
		ShowPowerUps();
	}
	
	public void OnBtnClickShowStorage()
	{
		// After the storage menu closes, the main screen's rating menu opens.
		Action onCloseStorage = MainScreen.instance.ShowRatingMenu;
		StorageMenu.Show( null, onCloseStorage );
	}

	public void OnBtnClickSelectCommonCrew()
	{
		// Clicking the sub-tab that is already open does nothing, so the crew container is not
		// rebuilt.
		if( crewTab == ShopMenu.Tab.CommonCrewTab )
		{
			return;
		}

		crewTab = ShopMenu.Tab.CommonCrewTab;

		BlindBuyAttempts blindBuyAttempts = Query.instance.CurrentUser.GetBlindByAttemts();

		// The offer mask depends on how many crews the user has bought with money: 4 or more
		// attempts gives mask 8, fewer gives 24. FillViewWithCrews and the veteran handler use the
		// same rule, so all three read the same offers.
		int startCrewMask = blindBuyAttempts.totalAttemptsByMoneyForCrew >= 4 ? 8 : 24;

		List<BlindBuy> reinforcements = Query.instance.Reinforcements ?? new List<BlindBuy>( );
		// FindAll keeps the order of Query.instance.Reinforcements. Index 0 is read as the common
		// crew offer and index 1 as the veteran offer.
		List<BlindBuy> crewsData = reinforcements.FindAll( delegate( BlindBuy blindBuy )
		{
			return blindBuy.mask == startCrewMask;
		} );

		crewContainer.SetData( Localization.Get( "shopMenu.titleCommonCrew" ),
		                    Localization.Get( "shopMenu.descriptionCommonCrew" ),
		                    commonCrewBlockContainer.GetPrice(),
		                    true,
		                    delegate( )
		{
			// The buy call runs when the button is pressed, not when the sub-tab opens. It reads
			// the block's price again and passes it as the money price with no gold, which lets
			// OnBtnClickBuyCrew detect a stale money price.
			OnBtnClickBuyCrew( crewsData[ 0 ], commonCrewBlockContainer.GetPrice(), 0, true );
		} );
	}
	
	public void OnBtnClickSelectVeteranCrew()
	{
		if( crewTab == ShopMenu.Tab.VeteranCrewTab )
		{
			return;
		}

		crewTab = ShopMenu.Tab.VeteranCrewTab;

		BlindBuyAttempts blindBuyAttempts = Query.instance.CurrentUser.GetBlindByAttemts( );
		
		int startCrewMask = blindBuyAttempts.totalAttemptsByMoneyForCrew >= 4 ? 8 : 24;
		
		List<BlindBuy> reinforcements = Query.instance.Reinforcements ?? new List<BlindBuy>( );
		List<BlindBuy> crewsData = reinforcements.FindAll( delegate( BlindBuy blindBuy )
		                                                  {
			return blindBuy.mask == startCrewMask;
		} );

		crewContainer.SetData( Localization.Get( "shopMenu.titleVeteranCrew" ),
		                    Localization.Get( "shopMenu.descriptionVeteranCrew" ),
		                    veteranCrewBlockContainer.GetPrice(),
		                    false,
		                    delegate( )
		{
			// The veteran crew is sold for gold only, so the money price is 0 and the money-price
			// check in OnBtnClickBuyCrew is skipped.
			OnBtnClickBuyCrew( crewsData[ 1 ], 0, veteranCrewBlockContainer.GetPrice(), false );
		} );
	}

	public void ShowReinforcements()
	{
		if( tab == ShopMenu.Tab.Tanks )
		{
			return;
		}
		
		tab = ShopMenu.Tab.Tanks;
		// Clearing crewTab here means the next ShowCrews starts from no sub-tab.
		crewTab = ShopMenu.Tab.None;

		defaultViewContainer.SetActive( true );
		crewViewContainer.SetActive( false );
		sectionNotAvailableContainer.SetActive( false );
		reinforcementsContainer.Show( true );
		crewContainer.Show( false );
		powerUpsContainer.Show( false );
		
		// Clearing the selection first makes FillViewWithReinforcements auto-select the first
		// offer in the rebuilt grid.
		SelectReinforcement( null );
		tabFilterButtonsGroup.SetSelected( filterButtonTanks );

		FillViewWithReinforcements();
	}
	
	public void ShowCrews()
	{
		// The filter button is highlighted before the guard below. Highlighting it after the guard
		// would have the same result.
		if( tab != ShopMenu.Tab.Crews )
		{
			tabFilterButtonsGroup.SetSelected( filterButtonCrews );
		}

		if( tab == ShopMenu.Tab.Crews )
		{
			return;
		}

		tab = ShopMenu.Tab.Crews;

		defaultViewContainer.SetActive( false );
		crewViewContainer.SetActive( true );
		sectionNotAvailableContainer.SetActive( false );
		reinforcementsContainer.Show( false );
		crewContainer.Show( true );
		powerUpsContainer.Show( false );		
	
		// Crews use a fixed single-page layout, so the arrows are updated for one page at index 0.
		uiGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate( 0, 1 );
		commonCrewBlockContainer.GetComponent<UIToggle>().value = true;

		// FillViewWithCrews runs while crewTab is still None, so UpdateData first gets the veteran
		// gold price. OnBtnClickSelectCommonCrew then switches the container to the common crew.
		FillViewWithCrews( );
		OnBtnClickSelectCommonCrew( );
	}

	public void ShowPowerUps()
	{
		if( tab == ShopMenu.Tab.PowerUps )
		{
			return;
		}

		tab = ShopMenu.Tab.PowerUps;
		crewTab = ShopMenu.Tab.None;
		
		defaultViewContainer.SetActive( true );
		crewViewContainer.SetActive( false );
		sectionNotAvailableContainer.SetActive( false );
		reinforcementsContainer.Show( false );
		crewContainer.Show( false );
		powerUpsContainer.Show( true );

		// Both power-up selections are cleared before the grid refill picks a new default item.
		SelectPowerUps( null, null );
		SelectSupplySlotPowerUps( null );

		tabFilterButtonsGroup.SetSelected( filterButtonPowerUps );
		FillViewWithPowerUps();
	}

	public void OnBtnClickBuyCrew( BlindBuy crewBlindBuy, int priceMoney, int priceGold, bool isDefault )
	{
		User user = Query.instance.CurrentUser;

		// The crew limit is checked before any price check, so a full roster always shows the
		// limit warning first.
		bool canBuy = Query.instance.CanBuyCrew( );
		if( !canBuy )
		{
			WarningMenu.Show(Localization.Get("ERRCREWLIMIT"), string.Empty, "Ok");
			return;
		}

		// Gets the current money price from the user's current blind-buy attempts. If it differs
		// from the price the button was built with, the crew view is refilled and the purchase
		// stops, because the displayed price was out of date.
		int priceMoneyNow = BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice( crewBlindBuy, user.GetBlindByAttemts() );
		if( priceMoney > 0 && priceMoney != priceMoneyNow )
		{
			WarningMenu.Show( Localization.Get("shopMenu.labelCrewMoneyPriceChanged"), string.Empty, Localization.Get("OK"), FillViewWithCrews );
			return;
		}

		// Both currencies are checked together. The dialog's action button opens the gold screen,
		// whichever currency is short.
		if( user.GetMoney() < priceMoney || user.gold < priceGold )
		{	
			DialogScreen.Show(string.Format(Localization.Get("ERRINSUFFICIENTRESOURCES_PARAM"), Query.instance.PreparePriceDataStringParameters(priceGold, priceMoney)),
				Localization.Get("ACTION"), delegate {MainScreen.instance.ShowGold();}, null, Localization.Get("YES"), Localization.Get("NO"));
			return;
		}

		// Hides the wait screen in both the success and error callbacks, so it never stays open
		// after a reply arrives. After success, FillViewWithCrews shows prices for the new attempt
		// count.
		Action buyCrew = delegate
		{
				ActionScreen.Show( Localization.Get("WAIT"), string.Empty);

				BlindBuyService.Instance.BuyCrew(
					ident: crewBlindBuy.ident,
					onPurchase: 
						delegate( BlindBuy.Result blindBuyResult )
						{
			                  FillViewWithCrews( );  
			                  ActionScreen.Hide( );

							ShopPurchaseComplete.ShowCrew( blindBuyResult.crew, Localization.Get( "purchaseComplete.labelTitle" ) );
						},
						onError:
						    delegate( RequestResult error )
					{
							ActionScreen.Hide( );
							WarningMenu.Show( Localization.Get( error.ErrorKey ), string.Empty, "Ok" );
			});
		};

		// Only gold purchases ask for confirmation. Money purchases start at once.
		if( priceGold > 0 )
		{
			DialogScreen.Show(Localization.Get("CREW_BUY_CONFIRM"), string.Empty, buyCrew);
		}
		else
		{
			buyCrew();
		}
	}

	public void OnBtnClickBuyPowerUp()
	{
		User user = Query.instance.CurrentUser;
		// The amount comes from the label text, so the label must hold an integer or int.Parse
		// throws.
		int powerUpPurchaseCount = int.Parse( labelPowerUpPurchaseCount.text );
		PowerUp powerUp = selectedPowerUp;

		// Any missing piece or a zero count ends the handler with no message.
		if( user == null || powerUp == null || powerUpPurchaseCount <= 0 )
		{
			return;
		}

		// The request carries the power-up that was selected when the button was pressed.
		// PowerUpBuyResult later reads the selectedPowerUp field instead.
		DialogScreen.Show( Localization.Get("POWERUP_BUY_CONFIRM"),
			               Localization.Get("ACTION"), 
		                   () => 
		{
			Query.instance.BuyPowerUp( 
				powerUp, 
				powerUpPurchaseCount, 
				requestComplete: () => ActionScreen.Show( Localization.Get("WAIT"), string.Empty), 
				onPurchaseComplete: error => PowerUpBuyResult( error )
			);
		} );
	}	
	
	public void OnBtnClickBuySupplySlotPowerUp()
	{
		User user = Query.instance.CurrentUser;
		int powerUpPurchaseAmount = int.Parse( labelPowerUpPurchaseCount.text );
		
		// No selection check is needed, because the slot item has no PowerUp of its own.
		if( user == null || powerUpPurchaseAmount <= 0 )
		{
			return;
		}

		DialogScreen.Show( Localization.Get("POWERUP_BUY_CONFIRM"),
		                  Localization.Get("ACTION"), 
		                  () => 
		{
			Query.instance.BuyPowerSlot( 
				powerUpPurchaseAmount, 
				requestComplete: () => ActionScreen.Show( Localization.Get("WAIT"), string.Empty ), 
				onPurchaseComplete: error => SlotPowerUpBuyResult( error )
			);
		} );
	}
	
	public void OnBtnClickTutorialSelectReinforcementById( string id )
	{
		List<BlindBuy> reinforcements = Query.instance.Reinforcements ?? new List<BlindBuy>();
		BlindBuy bb = reinforcements.Find( delegate(BlindBuy blindBuyItem) 
		{
			return blindBuyItem.ident == id;
		} );

		SelectReinforcement(bb);
	}
	
	public void OnBtnClickBuyReinforcements()
	{
		User user = Query.instance.CurrentUser;
		
		if( user == null || selectedReinforcement == null )
		{
			return;
		}

		// A reinforcement adds a hangar unit, so when used slots reach the user's slot count, the
		// slot-limit popup opens and nothing is bought.
		if( Query.instance.CurrentUser.slots <= Query.instance.GetHangar().Count( ) )
		{
			SlotLimitPopup.Show( this.onBtnClickVisitHangar );
			return;
		}

		// Passed to ShopPurchaseConfirmation, which calls it with the chosen crew offer or null
		// for a tank alone.
		Action<BlindBuy> buyReinforcement = delegate( BlindBuy crewBlindBuy )
		{
			int totalGold = crewBlindBuy == null ? 0 : crewBlindBuy.gold;
			// The tank's own price is charged only when the user has no order for this offer.
			// Example: a crew at 10 gold plus a tank at 50 gold with no order totals 60 gold; with
			// an order it totals 10.
			totalGold += Query.instance.GetBlindBuyOrdersCount( selectedReinforcement.ident ) <= 0 ? selectedReinforcement.gold : 0;

			int totalMoney = BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice( crewBlindBuy, Query.instance.CurrentUser.GetBlindByAttemts() );
			totalMoney += Query.instance.GetBlindBuyOrdersCount( selectedReinforcement.ident ) <= 0 ? selectedReinforcement.money : 0;

			Debug.Log( selectedReinforcement.ident + " ident" );

			if( user.GetMoney( ) < totalMoney || user.gold < totalGold ) 
			{
				DialogScreen.Show(string.Format(Localization.Get("ERRINSUFFICIENTRESOURCES_PARAM"), Query.instance.PreparePriceDataStringParameters(totalGold, totalMoney)),
				                  Localization.Get("ACTION"), 
				                  delegate {
					// The dialog sends the user to the gold screen if gold is short, otherwise to
					// the resource screen.
					if(user.gold < totalGold)
					{
						MainScreen.instance.ShowGold();
					}
					else
					{
						MainScreen.instance.ShowResource();
					}
				},
				                  null, Localization.Get("YES"), Localization.Get("NO")
				                  );
				return;
			}

			ActionScreen.Show( Localization.Get("WAIT"), string.Empty );
	
			BlindBuyService.Instance.PurchaseBlindBuy(
				tankBlindBuyIdent: selectedReinforcement.ident,
				crewBlindBuyIdent: crewBlindBuy != null ? crewBlindBuy.ident : string.Empty,
				onPurchase: 
					delegate( BlindBuy.Result blindBuyResult )
					{
						HangarUnit tank = null;
						// Each part is handled only if the reply includes it, so a reply with only
						// a crew or only a tank still updates local state.
						if (blindBuyResult.tank != null)
						{
							tank = Query.instance.UnitConvert (blindBuyResult.tank);
							// Passes the offer's listed gold and money prices. OnTankPurchased
							// applies any discount action itself.
							this.OnTankPurchased (selectedReinforcement.ident, tank, selectedReinforcement.gold, selectedReinforcement.money);
						}
						
						if (blindBuyResult.crew != null)
						{
							// The crew's money price is worked out again from the attempts at
							// reply time, before OnCrewPurchased updates those attempts.
							this.OnCrewPurchased (blindBuyResult.crew, crewBlindBuy, crewBlindBuy.gold, 
							                         BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice (crewBlindBuy, 
							                                                                                 Query.instance.CurrentUser.GetBlindByAttemts ()), blindBuyResult.tank != null);
						}
						
						if (blindBuyResult.tank != null && blindBuyResult.crew != null)
						{
							// Runs after both parts have been added locally, so the assignment can
							// see the new tank and crew.
							Query.instance.AssignCrewInTank(tank, blindBuyResult.crew);
						}

						if( blindBuyResult.crew != null && blindBuyResult.tank != null )
						{
							ShopPurchaseComplete.ShowTankAndCrew( tank, blindBuyResult.crew, Localization.Get( "purchaseComplete.labelTitle" ) );
						}
						else if( blindBuyResult.crew != null )
						{
							ShopPurchaseComplete.ShowCrew( blindBuyResult.crew, Localization.Get( "purchaseComplete.labelTitle" ) );
						}
						else
						{
							ShopPurchaseComplete.ShowTank( tank, Localization.Get( "purchaseComplete.labelTitle" ) );
						}

						// Runs before the wait screen hides, so the list is rebuilt by the time
						// the popup can be used again.
						this.UpdateReinforcementList( );
						ActionScreen.Hide( );
					},
				onError: delegate( RequestResult error )
					{
				ActionScreen.Hide( );
				WarningMenu.Show( Localization.Get( error.ErrorKey ), string.Empty, "Ok" );
					} );
		};

		// The first two arguments are null. The chosen crew offer comes back through
		// buyReinforcement.
		ShopPurchaseConfirmation.Show( null, null, this.selectedReinforcement, buyReinforcement );
	}

	/// <summary>
	/// Keeps the bought reinforcement selected while it is still offered (mask bit 1 set, or orders
	/// left). Otherwise the first reinforcement of the grid is selected.
	/// </summary>
	private void UpdateReinforcementList()
	{
		FillViewWithReinforcements();
		// FillViewWithReinforcements only auto-selects when nothing is selected, so the selection
		// made before the purchase must be reapplied to refresh the detail container.
		if ((this.selectedReinforcement.mask & 1) > 0 || Query.instance.GetBlindBuyOrdersCount(this.selectedReinforcement.ident) > 0)
		{
			SelectReinforcement(this.selectedReinforcement);
		}
		else
		{
			ShopReinforcementRenderer shopReinforcementRenderer = this.uiGrid.GetComponentInChildren<ShopReinforcementRenderer>();
			// Takes the first grid child that has a ShopReinforcementRenderer, which is the first
			// offer in display order.
			SelectReinforcement(shopReinforcementRenderer.getBlindBuy());
		}
	}

	private void FillViewWithReinforcements()
	{
		UIUtility.ClearUIGridOrTable( uiGrid.transform );
		// Setting maxPerLine to 0 lets the offers run in a single line. The power-up tab sets its
		// own value.
		uiGrid.maxPerLine = 0;

		// Copies the shared list, so building the view never changes
		// Query.instance.Reinforcements.
		List<BlindBuy> reinforcements = Query.instance.Reinforcements != null ? new List<BlindBuy>(Query.instance.Reinforcements) : new List<BlindBuy>();
		List<BlindBuy> offered = new List<BlindBuy>();
		List<BlindBuy> ordered = new List<BlindBuy>();
		BlindBuy nextTier = null;

		if(reinforcements.Count > 0)
		{
			int index = 0;
			foreach (BlindBuy reinforcement in reinforcements)
			{
				bool containsOrder = Query.instance.GetBlindBuyOrdersCount(reinforcement.ident) > 0;  
				// An offer shows up if the user has an order for it or mask bit 1 is set.
				// Otherwise it is left out entirely.
				if(containsOrder || (reinforcement.mask & 1) > 0)
				{
					// Offers at or below the user's tier can be bought. Ordered offers go to a
					// separate list so they can be placed first.
					if(reinforcement.tier <= Query.instance.CurrentUser.Tier)
					{
						if(containsOrder)
						{
							ordered.Add(reinforcement);
						}
						else
						{
							offered.Add(reinforcement);
						}
					}
					else if(reinforcement.tier == Query.instance.CurrentUser.Tier + 1 && reinforcement.GetPrefix() == "basic")
					{
						nextTier = reinforcement;
					}
				}
			}
			offered.Sort( BlindBuy.Compare );
			// Ordered offers come first in their original order, then the sorted offers.
			offered.InsertRange(0, ordered);

			GameObject item;
			// The next-tier preview, if any, is added before the offers, so it is the grid's first
			// child.
			if(nextTier != null)
			{
				item = NGUITools.AddChild( uiGrid.gameObject, shopNextReinforcementPrefab );
				item.GetComponent<ShopNextReinforcementTierRenderer>().Init( nextTier );
			}

			foreach (BlindBuy reinforcement in offered)
			{
				++index;

				item = NGUITools.AddChild( uiGrid.gameObject, shopReinforcementPrefab );
				// The name is the 1-based position, zero-padded to three digits, for example
				// reinforcement001.
				item.name = "reinforcement" + string.Format("{0:000}", index);

				ShopReinforcementRenderer shopReinforcementRenderer = item.GetComponent<ShopReinforcementRenderer>();
				shopReinforcementRenderer.SetReinforcement( reinforcement, OnBtnClickBuyReinforcements );

				TutorialElement element = item.AddComponent<TutorialElement>();
				element.id = reinforcement.ident;

				// The button's click list is replaced, not added to, so handlers from the prefab
				// are dropped.
				shopReinforcementRenderer.GetComponent<UIButton>().onClick = new List<EventDelegate>();
				shopReinforcementRenderer.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => SelectReinforcement( reinforcement ) ) );

				// Only the first offer added while nothing is selected gets its toggle set and
				// becomes the selection. Later offers see a non-null selection.
				if( selectedReinforcement == null )
				{
					UIToggle toggle = item.GetComponent<UIToggle>();
					toggle.value = true;

					SelectReinforcement( reinforcement );
				}
			}
		}

		// Each refill resets the scroll view once the grid has laid out its new children.
		uiGrid.onReposition = delegate()
		{
			uiScrollView.ResetPosition();
		};

		uiGrid.Reposition();
		// The size passed is the child count, including the next-tier preview.
		uiGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate( 0, uiGrid.GetChildList().Count );
	}

	private void FillViewWithCrews()
	{
		BlindBuyAttempts blindBuyAttempts = Query.instance.CurrentUser.GetBlindByAttemts();
		// Uses the same attempts rule as the crew sub-tab handlers, so index 0 and index 1 are the
		// common and veteran offers. At least two matching offers must exist.
		int startCrewMask = blindBuyAttempts.totalAttemptsByMoneyForCrew >= 4 ? 8 : 24;
		
		List<BlindBuy> reinforcements = Query.instance.Reinforcements ?? new List<BlindBuy>();
		List<BlindBuy> crewsData = reinforcements.FindAll( delegate( BlindBuy blindBuy )
		                                                    {
			return blindBuy.mask == startCrewMask;
		} );

		int priceMoneyCommon = BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice( crewsData[0], blindBuyAttempts );
		int priceGoldVeteran = crewsData[1].gold;

		// The container gets the common money price only while the common sub-tab is open.
		// Otherwise it gets the veteran's undiscounted gold price.
		crewContainer.UpdateData( crewTab == ShopMenu.Tab.CommonCrewTab ? priceMoneyCommon : priceGoldVeteran );

		double discountMultiplicator = 1;
		int discountedPrice = 0;
		// The current time is converted to server time before it is compared with the action
		// window.
		double serverNow = Query.LocalTimeToServer( Query.GetTimeNow() );
		UserAction action = Query.instance.GetUserActionByIdent( crewsData[1].ident );

		// A discount applies only when startTime <= now < endTime. Example: a 25 discount on 200
		// gold gives a factor of 0.75 and a price of 150. The int cast drops any fraction.
		if( action != null && action.startTime <= serverNow && serverNow < action.endTime )
		{
			discountMultiplicator = ( 100.0 - action.discount )/100.0;
		}

		discountedPrice = (int)(priceGoldVeteran*discountMultiplicator);
		
		// The common crew has no discount, so its current and original prices are the same.
		commonCrewBlockContainer.SetData( priceMoneyCommon, priceMoneyCommon, true );
		veteranCrewBlockContainer.SetData( discountedPrice, priceGoldVeteran, false );
	}

	private void FillViewWithPowerUps()
	{
		UIUtility.ClearUIGridOrTable( uiGrid.transform );

		int completedEpisodes = Query.instance.CompletedEpisodes( 1, ServerDifficulty.Easy );
		// Power-ups stay locked while fewer than two episodes are reported completed for these
		// arguments. The locked notice shows, and the method returns before onReposition is set or
		// the grid repositioned.
		if( completedEpisodes < 2 )
		{
			sectionNotAvailableContainer.SetActive( true );
			powerUpsContainer.ShowEmpty( true );

			uiGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate( 0, 1 );

			return;
		}

		selectedShopPowerUpItemRenderer = null;

		// The slot tile is offered while the user has fewer than 3 power slots.
		bool hasPowerUpSlotsAvailableForPurchase = Query.instance.CurrentUser.powerSlots < 3;

		if( hasPowerUpSlotsAvailableForPurchase )
		{
			powerUpsContainer.ShowEmpty( false );

			GameObject powerUpItem = NGUITools.AddChild( uiGrid.gameObject, powerUpPrefab );
			powerUpItem.name = "powerUpSlot" + string.Format("{0:000}", 1);

			SlotPrice slotPrice = Query.instance.GetSlotPrice( POWER_UP_SLOT_PRICE_INDEX );

			ShopPowerUpItemRenderer slotPowerUpItemRenderer = powerUpItem.GetComponent<ShopPowerUpItemRenderer>();
			// The slot tile goes into the grid first and is selected by default, taking priority
			// over every power-up.
			slotPowerUpItemRenderer.SetData( "supplySlot", "supply", ( int )slotPrice.gold, ( int )slotPrice.money, showDescription: true );

			slotPowerUpItemRenderer.GetComponent<UIButton>().onClick = new List<EventDelegate>();
			slotPowerUpItemRenderer.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => SelectSupplySlotPowerUps( slotPowerUpItemRenderer ) ) );

			UIToggle toggle = slotPowerUpItemRenderer.GetComponent<UIToggle>();
			if( toggle != null )
			{
				toggle.value = true;
			}

			SelectSupplySlotPowerUps( slotPowerUpItemRenderer );
		}

		PowerUp firstPowerUp = null;
		
		List<PowerUp> powerUps = Query.instance.shopPower != null ? new List<PowerUp>( Query.instance.shopPower ) : new List<PowerUp>();
		powerUps = powerUps.FindAll( delegate( PowerUp p ) { return p.forSale; } );
		// Keeps items whose class is unlocked by tier. With 3 per line, class 1 needs tier above
		// 0, class 2 above 3, and class 3 above 6.
		powerUps = powerUps.FindAll( delegate( PowerUp item ) { return (item.clas - 1) * ShopMenu.POWER_UP_ITEMS_PER_LINE < Query.instance.CurrentUser.Tier; } );
		if( powerUps.Count > 0 )
		{
			powerUpsContainer.ShowEmpty( false );

			int totalPowerUpItemsToShow = hasPowerUpSlotsAvailableForPurchase ? powerUps.Count + 1 : powerUps.Count;	
			// Up to 6 items, 3 per row. More than that are split over two rows: for example, 9
			// items give ceil(4.5) = 5 per row.
			uiGrid.maxPerLine = totalPowerUpItemsToShow <= ShopMenu.POWER_UP_ITEMS_PER_PAGE ? ShopMenu.POWER_UP_ITEMS_PER_LINE : (int)Mathf.Max( Mathf.Ceil( totalPowerUpItemsToShow/2.0f ), 1 );

			int startIndex = hasPowerUpSlotsAvailableForPurchase ? 1 : 0;
			// Each pass adds every other power-up. With the slot tile present the odd indexes go
			// first, then the even ones. Without it the even indexes go first. Example: a slot
			// plus 5 power-ups gives children slot, p1, p3, p0, p2, p4.
			for( int i = startIndex; i <= 1 && i >= 0; i += hasPowerUpSlotsAvailableForPurchase ? -1 : 1 )
			{
				for( int j = i; j < powerUps.Count; j += 2 )
				{
					PowerUp powerUp = powerUps[j];
					GameObject powerUpItem = NGUITools.AddChild( uiGrid.gameObject, powerUpPrefab );
					powerUpItem.name = "powerUp" + string.Format("{0:000}", j);

					ShopPowerUpItemRenderer shopPowerUpItemRenderer = powerUpItem.GetComponent<ShopPowerUpItemRenderer>();
					shopPowerUpItemRenderer.SetData( powerUp, Query.instance.GetUserActionByItem( ItemType.PowerUp, powerUp.id ) );

					shopPowerUpItemRenderer.GetComponent<UIButton>().onClick = new List<EventDelegate>();
					shopPowerUpItemRenderer.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => SelectPowerUps( powerUp, shopPowerUpItemRenderer ) ) );

					// When there is no slot tile, the first power-up added is selected, which is
					// index 0 of the filtered list.
					if( !hasPowerUpSlotsAvailableForPurchase && firstPowerUp == null )
					{
						firstPowerUp = powerUp;
						
						UIToggle toggle = shopPowerUpItemRenderer.GetComponent<UIToggle>();
						if( toggle != null )
						{
							toggle.value = true;
						}

						SelectPowerUps( firstPowerUp, shopPowerUpItemRenderer );
					}
				}
			}
		}

		uiGrid.onReposition = delegate()
		{
			uiScrollView.ResetPosition();
		};

		uiGrid.Reposition();
		// Reports half the child count, rounded up, which matches the two-row layout.
		uiGrid.GetComponent<UICenterOnChildExt>().onIndexUpdate( 0, (int)Mathf.Ceil(uiGrid.GetChildList().Count/2.0f) );
	}

	private void SelectReinforcement( BlindBuy bb )
	{
		this.selectedReinforcement = bb;

		// A null selection is also passed on, so the detail container can show nothing selected.
		reinforcementsContainer.SetData( bb, OnBtnClickBuyReinforcements );
	}

	private void SelectPowerUps( PowerUp powerUp, ShopPowerUpItemRenderer powerUpItemRenderer )
	{
		this.selectedShopPowerUpItemRenderer = powerUpItemRenderer;
		this.selectedPowerUp = powerUp;

		powerUpsContainer.SetData( powerUp, OnBtnClickBuyPowerUp );
	}

	private void SelectSupplySlotPowerUps( ShopPowerUpItemRenderer powerUpItemRenderer )
	{
		this.selectedShopPowerUpItemRenderer = powerUpItemRenderer;

		SlotPrice slotPrice = Query.instance.GetSlotPrice( POWER_UP_SLOT_PRICE_INDEX );
		// The remaining-slots argument is clamped to be no less than 0, and the empty action
		// passes PowerUpType.None.
		powerUpsContainer.SetData( PowerUpType.None, "supply", "supplySlot", (int)slotPrice.gold, (int)slotPrice.money, () => OnBtnClickBuySupplySlotPowerUp(), null, Mathf.Max( 3 - Query.instance.CurrentUser.powerSlots, 0, 0 ), false, 1 ); // 3 is maximum available power up slots
	}

	private void OnTankPurchased(string ident, HangarUnit tank, int priceGold, int priceMoney)
	{
		User user = Query.instance.CurrentUser;
		
		Query.instance.Units = Query.instance.Units ?? new List<HangarUnit>();
		Query.instance.Units.Add(tank);
		
		// If storage already holds this offer, one unit is removed from storage and nothing is
		// charged. Otherwise the price is charged, after any active discount action.
		if (Query.instance.GetStorageItem(ident, 0) > 0)
		{
			Query.instance.StorageRemove(this.selectedReinforcement.ident, 0);
		}
		else
		{
			UserAction action = Query.instance.GetUserActionByItem( ItemType.ReinforcementOrder, selectedReinforcement.id );
			
			user.SpendMoney( action != null ? action.GetPrice( priceMoney ) : priceMoney );
			user.gold -= action != null ? action.GetPrice( priceGold ) : priceGold; 
			
			// Analytics gets sale type 0 for money and 1 for gold, or 2 if any discount action
			// exists. The price reported is the undiscounted gold price if above 0, otherwise the
			// money price.
			int isSale = priceGold <= 0 ? 0 : 1;
			isSale = action == null ? isSale : 2;
			float price = priceGold <= 0 ? priceMoney : priceGold;
			
			AnaliticsManager.BuyNewReinforcement(isSale, tank.unit.tier, (int)price, ident);
		}
		
		// The new tank was just appended, so it is at the last index.
		Query.instance.ChangeSlot(Query.instance.Units.Count-1, false, Query.instance.Units[Query.instance.Units.Count-1] );
		
		Query.instance.MoneyChanged(); 

		if( selectedReinforcement.gold > 0 )
		{
			iOSGCManager.GoldenReinforcement();
		}
		iOSGCManager.BuyTank(tank.unit);
	}

	private void OnCrewPurchased(UserCrew userCrew, BlindBuy crewBlindBuy, int priceGold, int priceMoney, bool purchasedWithTank = false)
	{
		User user = Query.instance.CurrentUser;
		Query.instance.userCrews = Query.instance.userCrews ?? new List<UserCrew> ();
		Query.instance.userCrews.Add (userCrew);
		// Charges the prices passed in, then records the attempt with the money price, which
		// changes the next money price and may change which crew mask applies.
		user.SpendMoney (priceMoney);
		user.gold -= priceGold;

		user.UpdateBlindByAttpents (crewBlindBuy, priceMoney);
		
		Query.instance.MoneyChanged();

		// The analytics price is the offer's gold if above 0, otherwise its listed money.
		AnaliticsManager.BuyCrew(crewBlindBuy.gold <= 0 ? 0 : 1, purchasedWithTank, user.GetBlindByAttemts().todayAttemptsByMoneyForCrew, crewBlindBuy.gold <= 0 ? crewBlindBuy.money : crewBlindBuy.gold, crewBlindBuy.ident);
		iOSGCManager.BuyNewCrew();
	}

	private void PowerUpBuyResult( string error )
	{
		ActionScreen.Hide();

		if( error != null )
		{
			WarningMenu.Show( Localization.Get( error ), string.Empty, "Ok" );
		}
		else
		{
			// Reads the amount from the label before it is reset to 1 below.
			int powerUpPurchaseAmount = int.Parse( labelPowerUpPurchaseCount.text );

			ShopPurchaseComplete.ShowPowerUp( this.selectedPowerUp.category, powerUpPurchaseAmount, Localization.Get( "purchaseComplete.labelTitle" ) );

			labelPowerUpPurchaseCount.text = "1";

			// Both the grid tile and the detail container refresh their counts in place without a
			// grid rebuild.
			this.selectedShopPowerUpItemRenderer.UpdateOnPurchase();
			powerUpsContainer.UpdateOnPurchase();
		}
	}

	private void SlotPowerUpBuyResult( string error )
	{
		ActionScreen.Hide();
		if( error != null )
		{
			WarningMenu.Show( Localization.Get( error ), string.Empty, "Ok" );
		}
		else
		{
			FastPopup.Show( Localization.Get( "BUY_OK" ), 
			               string.Empty,
			               color: null,
			               closeAction: null,
			               parentForPopup: null,
			               timeClose: 0.5f );

			labelPowerUpPurchaseCount.text = "1";

			powerUpsContainer.UpdateOnPurchaseSupplySlot();
		}

		// Runs after success or failure. Once the user has 3 slots, the grid is rebuilt without
		// the slot tile.
		if( Query.instance.CurrentUser.powerSlots >= 3 )
		{
			FillViewWithPowerUps();
		}
	}

	private void OnIndexUpdateInItemTable( int index, int size )
	{
		UICenterOnChildExt uiGridUICenterOnChildExt = uiGrid.GetComponent<UICenterOnChildExt>();
		// The last index the user can page to. Example: size 5 with rightConstraint 1 gives 3, so
		// the right arrow shows while the index is below 3.
		var rightIndex = size - 1 - uiGridUICenterOnChildExt.rightConstraint;

		buttonLeftArrow.gameObject.SetActive(index > uiGridUICenterOnChildExt.leftConstraint);
		// The right arrow needs rightIndex above 1, so it stays hidden for one- or two-page grids,
		// including size 1, which gives a rightIndex of at most 0.
		buttonRightArrow.gameObject.SetActive(index < rightIndex && rightIndex > 1);
	}
}
