/*
 * Holds references for one theme entry: its images, a whole-entry button, a buy group, and money
 * and coin purchase controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeReferences : MonoBehaviour {

	#region Fields
	public Image background;
	public Image themeIcon;
	public Button wholeButton;

	public GameObject buyGroup;
	public Image usedImage;
	public Button useButton;

	public Button buyWithMoney;
	public Button buyWithCoins;
	public Text moneyText;
	public Text coinsText;
	public Text orText;
	#endregion

}
