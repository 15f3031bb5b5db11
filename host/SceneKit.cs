using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the scene builders share: objects, labels, buttons, placeholder art, and the parts that
/// several scenes hold (counters, the coin shop, the stars shop).
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>A blank placeholder sprite; its name tells what it stands for.</summary>
    public static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    public static Canvas Canvas()
    {
        GameObject go = Obj("Canvas", null);
        ((RectTransform)go.transform).sizeDelta = new Vector2(1080, 1920);
        return go.AddComponent<Canvas>();
    }

    /// <summary>Holds the prefabs out of sight: it stays inactive, so nothing of them runs.</summary>
    public static GameObject Prefabs()
    {
        return Obj("Prefabs", null, false);
    }

    /// <summary>A text; with a key, LocalizedText fills it in the current language.</summary>
    public static Text Label(string name, GameObject parent, string text = "", string key = null)
    {
        GameObject go = Obj(name, parent);
        Text label = go.AddComponent<Text>();
        label.text = text;
        if (key != null)
        {
            go.AddComponent<LocalizedText>().key = key;
        }
        return label;
    }

    public static Image Picture(string name, GameObject parent, Sprite sprite)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button with an Image and, with a key, a localized label of the same name.</summary>
    public static Button Press(string name, GameObject parent, UnityAction onClick, string key = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (key != null)
        {
            Label(name, go, "", key);
        }
        return button;
    }

    /// <summary>An inactive dialog that fades through its CanvasGroup, with a localized title.</summary>
    public static T Dialog<T>(string name, GameObject parent, string titleKey) where T : Component
    {
        GameObject go = Obj(name, parent, false);
        go.AddComponent<CanvasGroup>();
        Label("title", go, "", titleKey);
        return go.AddComponent<T>();
    }

    /// <summary>A counter button (coins, stars) with its number as a child Text.</summary>
    public static Text Counter(string name, GameObject parent, UnityAction onClick)
    {
        Button button = Press(name, parent, onClick);
        return Label(name + "Count", button.gameObject);
    }

    public static ShopRow Row(string buttonName, GameObject parent, Sprite icon)
    {
        GameObject go = Obj("row", parent);
        ShopRow row = go.AddComponent<ShopRow>();
        row.text = Label("amount", go);
        row.icon = Picture("icon", go, icon);
        row.button = Press(buttonName, go, null);
        Label("price", row.button.gameObject);
        return row;
    }

    public static Purchaser Purchaser()
    {
        return Obj("Purchaser", null).AddComponent<Purchaser>();
    }

    public static PurchaseDialog CoinShop(GameObject parent, Purchaser purchaser)
    {
        PurchaseDialog dialog = Dialog<PurchaseDialog>("PurchaseDialog", parent, "shop");
        GameObject go = dialog.gameObject;
        dialog.purchaser = purchaser;
        dialog.icons = new Sprite[] { Art("coins1"), Art("coins2"), Art("coins3"), Art("coins4") };
        dialog.rows = new ShopRow[5];
        for (int i = 0; i < dialog.rows.Length; i++)
        {
            dialog.rows[i] = Row("buyCoins", go, null);
        }
        dialog.freeAd = Press("freeCoins", go, dialog.OnCoinsForAdsClicked, "free_coins");
        dialog.freeAdGroup = dialog.freeAd.gameObject.AddComponent<CanvasGroup>();
        Press("close", go, dialog.OnClosePressed, "close");
        return dialog;
    }

    public static StarsShopDialog StarsShop(GameObject parent)
    {
        StarsShopDialog dialog = Dialog<StarsShopDialog>("StarsShopDialog", parent, "stars_shop");
        Sprite star = Art("star");
        dialog.rows = new ShopRow[] { Row("buyStars", dialog.gameObject, star), Row("buyStars", dialog.gameObject, star), Row("buyStars", dialog.gameObject, star) };
        Press("close", dialog.gameObject, dialog.Close, "close");
        return dialog;
    }
}
