/*
 * Runs a trade with a merchant ship. Construction pauses time and starts trading, then each click
 * moves one unit of a product between four amounts (merchant stock, merchant offer, base stock and
 * base offer), and the whole UI is rebuilt after every move. updateUi prices the merchant side
 * with the ship's commission, checks the balance and the cargo space, and enables Trade only when
 * all checks pass. Trade, Dismiss or cancel picks the result, and destroy acts on it: it completes
 * the trade, or it releases the marked base products and cancels, and then it unpauses time.
 */
using UnityEngine;

namespace Planetbase
{
	// User interface window.
	public class GuiMerchantWindow : GuiWindow
	{
		/// <summary>
		/// Set by the button handlers and read in destroy. Because Cancel is the initial value,
		/// closing the window any other way cancels the trade.
		/// </summary>
		private enum Result
		{
			Trade,
			Dismiss,
			Cancel
		}

		// Result
		private	Result				mResult = Result.Cancel;

		// Indicators
		private	GuiIndicatorItem	mCargoIndicator;

		// Product amounts
		private	ProductAmounts	mMerchantStockAmounts;		// Product amounts in merchant stock
		private	ProductAmounts	mMerchantTradeAmounts;		// Product amounts added by user to complete the trade
		private	ProductAmounts	mBaseStockAmounts;			// Product amounts in base stockpiles that can be traded
		private	ProductAmounts	mBaseTradeAmounts;			// Product amounts to be given by user to complete the trade

		/// <summary>
		/// These sections are replaced every time updateUi runs.
		/// </summary>
		private	GuiSectionItem	mMerchantStock = new GuiSectionItem( StringList.get("merchant_stock") );
		private	GuiSectionItem	mMerchantTrade = new GuiSectionItem( StringList.get("merchant_trade") );
		private	GuiSectionItem	mBaseTrade = new GuiSectionItem( StringList.get("base_trade") );
		private	GuiSectionItem	mBaseStock = new GuiSectionItem( StringList.get("base_stock") );

		private MerchantShip	mMerchantShip;

		public GuiMerchantWindow( MerchantShip merchantShip ) : base( new GuiLabelItem( StringList.get( "trading" ), ResourceList.StaticIcons.Trade ) )
		{
			mHelpId = "trading";

			// Need to pause game here to make sure merchant ship won't go away until user makes a decision.
			Singleton<TimeManager>.getInstance().pause();

			// Init trading-related stuff
			mMerchantShip = merchantShip;
			// Paired in destroy with either onTradeAgreed or cancelTrading.
			merchantShip.startTrading();

			// Init indicator items
			string cargoTooltip = StringList.get( "merchant_cargo" ) + " (" + StringList.get( "merchant_stock" ) + " + " + StringList.get( "base_trade" ) + ")";
			mCargoIndicator = new GuiIndicatorItem(
				new Indicator( cargoTooltip, null, IndicatorType.Cargo, 0, merchantShip.getMaxCargoSpace(), SignType.Unknown )
			);
			mCargoIndicator.setHeight( GuiStyles.getIconSizeSmall()*1.25f );

			// Init product amounts
			mMerchantStockAmounts = merchantShip.getProductAmounts() != null ? merchantShip.getProductAmounts().clone() : new ProductAmounts();
			mMerchantTradeAmounts = new ProductAmounts();
			// Base stock starts from the tradeable counts, and each unit is marked for this ship
			// only when it is moved into the offer.
			mBaseStockAmounts = new ProductAmounts( Resource.calculateTradeableCounts() );
			mBaseTradeAmounts = new ProductAmounts();

			// Init UI
			updateUi();
		}

		/// <summary>
		/// This is what the ship would carry after the deal: its remaining stock plus whatever the
		/// base gives it. Goods it sells to the base are already removed from its stock.
		/// </summary>
		private int getCargoUsedSpace()
		{
			return mMerchantStockAmounts.getCargoSpace() + mBaseTradeAmounts.getCargoSpace();
		}

		private void updateUi()
		{
			mRootItem.clear();

			// Base cargo
			Indicator cargoIndicator = mCargoIndicator.getIndicator();
			cargoIndicator.setValue( getCargoUsedSpace() );
			int baseTotalValue = mBaseTradeAmounts.getValue();
			int merchantCommission = mMerchantShip.getCommission();
			// Commission is a percentage added to the merchant's side using integer division, so a
			// 10% commission on goods worth 55 gives 110*55/100 = 60.
			int merchantTotalValue = ( 100 + merchantCommission )*mMerchantTradeAmounts.getValue()/100;
			int netBalance = baseTotalValue - merchantTotalValue;

			// Top row
			GuiRowItem topRow = new GuiRowItem( 3 );
			topRow.addChild( new GuiLabelItem( mMerchantShip.getMerchantName(), mMerchantShip.getMerchantIcon() ) );
			topRow.addChild( new GuiWindowSpacing( 1 ) );
			topRow.addChild( mCargoIndicator );
			mRootItem.addChild( topRow );

			// Status text
			mRootItem.addChild( new GuiLabelItem( mMerchantShip.getMerchantDescription() ) );

			// Sections
			mMerchantStock = new GuiSectionItem( StringList.get( "merchant_stock" ) );
			mMerchantTrade = new GuiSectionItem( StringList.get( "merchant_trade" ) );
			mBaseTrade = new GuiSectionItem( StringList.get( "base_trade" ) );
			mBaseStock = new GuiSectionItem( StringList.get( "base_stock" ) );
			mRootItem.addChild( mMerchantStock );
			mRootItem.addChild( mMerchantTrade );
			mRootItem.addChild( mBaseTrade );
			mRootItem.addChild( mBaseStock );

			// Disable trading if merchant is asking too much, or we don't have enough for trade, or trade is too big
			bool canTrade = netBalance >= 0 && baseTotalValue > 0 && merchantTotalValue > 0 && cargoIndicator.getValue() <= cargoIndicator.getMax();

			// Stock
			fillResources( mMerchantStock, mMerchantStockAmounts, onMerchantStockClicked, 2 );

			// Trade
			fillResources( mMerchantTrade, mMerchantTradeAmounts, onMerchantTradeClicked, 2, merchantTotalValue, canTrade, merchantCommission );

			// Base stock
			fillResources( mBaseStock, mBaseStockAmounts, onBaseStockClicked, 2 );

			// Base trade
			fillResources( mBaseTrade, mBaseTradeAmounts, onBaseTradeClicked, 2, baseTotalValue, canTrade );

			mRootItem.addChild( new GuiWindowSpacing( 1 ) );

			// Buttons
			GuiRowItem bottomRow = new GuiRowItem( 4 );
			mRootItem.addChild( bottomRow );
			GuiLabelItem tradeButton = new GuiLabelItem( StringList.get( "trade" ), ResourceList.StaticIcons.Trade );
			tradeButton.addCallback( onTrade );
			GuiLabelItem dismissButton = new GuiLabelItem( StringList.get( "dismiss" ), ResourceList.StaticIcons.Cancel );
			dismissButton.addCallback( onDismiss );
			bottomRow.addChild( new GuiLabelItem( string.Empty ) );
			bottomRow.addChild( tradeButton );
			bottomRow.addChild( dismissButton );
			tradeButton.setEnabled( canTrade );
		}

		/// <summary>
		/// Lays the amounts out in rows of seven labels, each passing its Product to the callback,
		/// and pads the section up to the rows count. It then adds a value line when the value is
		/// positive, or a placeholder when there are no amounts. A value of -1 marks a stock
		/// section, and an empty trade section passes 0.
		/// </summary>
		private void fillResources( GuiSectionItem section, ProductAmounts amounts, GuiDefinitions.Callback callback, int rows, int value = -1, bool canTrade = true, int commission = -1 )
		{
			Color valueTextColor = canTrade ? Color.white : Color.red;
			const int ItemsInRow = 7;
			GuiRowItem row = new GuiRowItem( ItemsInRow );

			bool hasAmounts = false;
			if( amounts != null )
			{
				foreach( ProductAmount productAmount in amounts )
				{
					Product product = productAmount.getProduct();
					hasAmounts = true;

					string tooltip = StringList.get( "tooltip_product", product.getName(), product.getValue().ToString() );
					GuiLabelItem productItem = new GuiLabelItem( productAmount.getAmount().ToString(), product.getIcon(), tooltip );
					productItem.addCallback( callback, product );

					// A row is flushed only when the next item would overflow it, so the last
					// partial row is added after the loop. For example, 9 products give a row of 7
					// and a row of 2.
					if( row.getChildren().Count >= ItemsInRow )
					{
						section.addChild( row );
						row = new GuiRowItem( ItemsInRow );
					}

					productItem.setMultiClickId( product.getName() );
					row.addChild( productItem );
				}

				section.addChild( row );
			}

			// Add empty items to fill extra rows
			for( int i = section.getChildren().Count; i < rows; ++i )
			{
				section.addChild( new GuiRowItem( ItemsInRow ) );
			}

			// Add value line
			if( value > 0 )
			{
				string valueText;
				if( commission == -1 )
				{
					valueText = StringList.get( "value", value.ToString() );
				}
				else
				{
					valueText = StringList.get( "value_commission", value.ToString(), commission.ToString() );
				}

				GuiLabelItem valueItem = new GuiLabelItem( valueText );
				valueItem.setColor( valueTextColor );
				section.addChild( valueItem );
			}
			else if( !hasAmounts )
			{
				GuiLabelItem noResources = new GuiLabelItem( StringList.get( "no_resources_available" ) );
				if( value == -1 )
				{
					// Get rid of spacing, which otherwise results in a gap without this option.
					section.removeLastChild();
				}

				section.addChild( noResources );
			}
		}

		public void onMerchantStockClicked( object parameter )
		{
			Product product = (Product)parameter;

			// Merchant stock moves one unit per click and is checked so it never goes below zero,
			// while base stock depends on markForTrading succeeding instead.
			if( mMerchantStockAmounts.getProductCount( product ) > 0 )
			{
				mMerchantStockAmounts.remove( product );
				mMerchantTradeAmounts.add( product );

				updateUi();
			}
		}
		public void onBaseStockClicked( object parameter )
		{
			Product product = (Product)parameter;

			// If marking fails, nothing moves, but the UI is still rebuilt.
			if( product.markForTrading( mMerchantShip.getId() ) )
			{
				mBaseStockAmounts.remove( product );
				mBaseTradeAmounts.add( product );
			}


			updateUi();
		}

		public void onMerchantTradeClicked( object parameter )
		{
			Product product = (Product)parameter;

			mMerchantStockAmounts.add( product );
			mMerchantTradeAmounts.remove( product );

			updateUi();
		}

		public void onBaseTradeClicked( object parameter )
		{
			Product product = (Product)parameter;

			mBaseStockAmounts.add( product );
			mBaseTradeAmounts.remove( product );
			// Releases the mark that onBaseStockClicked placed on one unit for this ship.
			product.unmarkForTrading( mMerchantShip.getId() );

			updateUi();
		}

		public void onTrade( object parameter )
		{
			mResult = Result.Trade;
			// Calls base.onCancel directly so the override below does not reset mResult to Cancel.
			base.onCancel();
		}

		public void onDismiss( object parameter )
		{
			mResult = Result.Dismiss;
			base.onCancel();
		}

		public override void onCancel()
		{
			mResult = Result.Cancel;
			base.onCancel();
		}

		/// <summary>
		/// Unmarks once per offered unit, matching the single markForTrading call made for each
		/// click.
		/// </summary>
		private void cancelTrade()
		{
			mMerchantShip.setSelected( false );
			mMerchantShip.cancelTrading();

			foreach( ProductAmount productAmount in mBaseTradeAmounts )
			{
				for( int i = 0; i < productAmount.getAmount(); ++i )
				{
					productAmount.getProduct().unmarkForTrading( mMerchantShip.getId() );
				}
			}
		}

		public override void destroy()
		{
			switch( mResult )
			{
			// The marks on the offered base products are not cleared on this path.
			case Result.Trade:
				mMerchantShip.onTradeAgreed( mBaseTradeAmounts, mMerchantTradeAmounts );
				break;

			case Result.Dismiss:
				cancelTrade();
				mMerchantShip.dismiss();
				break;

			default:
				cancelTrade();
				break;
			}

			// Resume game
			Singleton<TimeManager>.getInstance().unpause();
		}

		public override GuiWindow.Exclusivity getExclusivity()
		{
			return GuiWindow.Exclusivity.PartiallyExclusive;
		}

		public override float getWidth()
		{
			// Width scales with screen height, so a 1080-pixel-high screen gives an 810-pixel
			// window.
			return Screen.height*0.75f;
		}
	}
}
