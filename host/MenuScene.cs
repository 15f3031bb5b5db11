/*
 * Builds the main menu and gives MenuController its counters, buttons and dialogs. The coin shop,
 * the stars shop and the settings dialog all start inactive. The settings dialog shares the
 * scene's Purchaser with the coin shop so it can restore purchases.
 */
using UnityEngine;

/// <summary>
/// The main menu: counters, start, settings and shop, with the coin shop, settings and stars shop
/// dialogs.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        GameObject canvas = SceneKit.Canvas().gameObject;
        MenuController menu = SceneKit.Obj("MenuController", canvas).AddComponent<MenuController>();
        Purchaser purchaser = SceneKit.Purchaser();

        menu.experienceText = SceneKit.Label("experience", canvas);
        menu.coinsText = SceneKit.Counter("coins", canvas, menu.OnAddCoinsClicked);
        menu.starsText = SceneKit.Counter("stars", canvas, menu.OnAddStarsClick);
        SceneKit.Press("start", canvas, menu.OnStartClicked, "play");
        SceneKit.Press("settings", canvas, menu.OnSettingsClicked, "settings");
        SceneKit.Press("shop", canvas, menu.OnShopClicked, "shop");
        // The field keeps the whole GameObject, so the controller can hide the remove-ads button
        // entirely.
        menu.removeAdsButton = SceneKit.Press("removeAds", canvas, menu.RemoveAdPressed, "remove_ads").gameObject;

        menu.purchaseDialog = SceneKit.CoinShop(canvas, purchaser);
        menu.starsShopDialog = SceneKit.StarsShop(canvas);

        SettingsDialog settings = SceneKit.Dialog<SettingsDialog>("SettingsDialog", canvas, "settings");
        GameObject go = settings.gameObject;
        settings.purchaser = purchaser;
        // The sound label sits under the sound button with the same name and no key, so
        // SettingsDialog sets its text. "tap sound" still finds the button, because the label has
        // no Button.
        settings.soundText = SceneKit.Label("sound", SceneKit.Press("sound", go, settings.OnSoundClicked).gameObject);
        // The heading starts empty, and its "language" key fills it in the current language.
        SceneKit.Label("language", go, "", "language");
        // The buttons pass indexes 0, 1 and 2 for English, Russian and Spanish. Their names are
        // fixed text with no key, so each language name stays the same whatever language is
        // current.
        SceneKit.Label("english", SceneKit.Press("english", go, () => settings.OnLanguageClicked(0)).gameObject, "English");
        SceneKit.Label("russian", SceneKit.Press("russian", go, () => settings.OnLanguageClicked(1)).gameObject, "Русский");
        SceneKit.Label("spanish", SceneKit.Press("spanish", go, () => settings.OnLanguageClicked(2)).gameObject, "Español");
        SceneKit.Press("restore", go, settings.OnRestorePurchasesClicked, "restore_purchases");
        SceneKit.Press("close", go, settings.Close, "close");
        menu.settingsDialog = settings;
    }
}
