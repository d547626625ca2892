/*
 * Fills this scroll list with one "CreditsBar" row per entry under "skus" in the odds sheet. Each
 * row shows that entry's reward and price.
 */
using UnityEngine;
using System.Xml.Linq;

public class PurchasePopulator : MonoBehaviour
{
	void Start()
	{

		UIScrollList scrollList = GetComponent<UIScrollList>();
		int index = 0;
		foreach(XElement sku in OddsEngine.Instance.OddsSheet.Element("skus").Elements())
		{
			GameObject creditsBar = (GameObject)Object.Instantiate(Resources.Load("CreditsBar"));
			// The reward is formatted with N0, so 2500 appears as "2,500" under an en-US culture.
			creditsBar.transform.Find("index").Find("Amt").GetComponent<SpriteText>().Text = ((int)sku.Element("reward")).ToString("N0");
			// The price text from the sheet is shown as-is after a dollar sign.
			creditsBar.transform.Find("index").Find("Price").GetComponent<SpriteText>().Text = "$" + sku.Element("price").Value;
			// Renaming the "index" child to the row's position lets that row be matched to its sku
			// by order. For example, the third sku's child becomes "2".
			creditsBar.transform.Find("index").name = index.ToString();
			scrollList.AddItem(creditsBar);
			index++;
		}
	}
}
