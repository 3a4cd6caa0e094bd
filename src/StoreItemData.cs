using UnityEngine;
using UnityEngine.UI;

public class StoreItemData {
	public int 		BannerType;
	public int	 	Price;
	public int	 	NameId;
	public int	 	Currency;
	public int	 	SaleType;			// Sale percentage, Virtual currency, money amount
	public string	BannerText;				// conver to string in case of bulk and offer pack
	public int	 	TypeId;
	public string	SKU;			// google/Apple identifier
	public int		ChipAmount;
	public string 	header; 		// market value of chips, chip plus USD currency
}
