using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a shop dialog: what it sells, an icon and the buy button with its price label.
/// </summary>
public class ShopRow : MonoBehaviour {
    public Text text;
    public Image icon;
    public Button button;

    public Text GetButtonText () {
        return button.GetComponentInChildren<Text> ();
    }
}
