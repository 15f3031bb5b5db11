/*
 * Builds the packs scene and gives PacksController its references. The controller fills the list
 * from two panel templates, a small one and a full one, built under the inactive Prefabs object.
 * Each panel carries pack rows, and all rows share one particles template. The coin shop, the
 * stars shop and the unlock and rate dialogs start inactive. Each dialog's buttons are wired to
 * that dialog's own handlers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The packs list: PacksController fills panels of pack rows from its prefabs; the unlock, rate,
/// stars shop and coin shop dialogs.
/// </summary>
public static class PacksScene
{
    public static void Build()
    {
        Canvas canvas = SceneKit.Canvas();
        GameObject root = canvas.gameObject;
        PacksController packs = SceneKit.Obj("PacksController", root).AddComponent<PacksController>();
        Purchaser purchaser = SceneKit.Purchaser();
        GameObject prefabs = SceneKit.Prefabs();

        packs.canvas = canvas;
        SceneKit.Label("title", root, "", "packs");
        SceneKit.Press("back", root, packs.OnBackClicked, "back");
        packs.coinsText = SceneKit.Counter("coins", root, packs.OnAddCoinsClicked);
        packs.starsText = SceneKit.Counter("stars", root, packs.OnAddStarsClick);
        // The starsText's parent is the stars counter button made by SceneKit.Counter, so the
        // animator sits on that button.
        packs.starsAnimator = packs.starsText.transform.parent.gameObject.AddComponent<Animator>();
        packs.listContent = (RectTransform)SceneKit.Obj("list", root).transform;
        packs.listContent.sizeDelta = new Vector2(1080, 1600);
        packs.content = packs.listContent;
        // Two pack icons are supplied, a bronze star and a silver star.
        packs.packIcons = new Sprite[] { SceneKit.Art("star_bronze"), SceneKit.Art("star_silver") };

        // This single particles template is handed to every row of both panels.
        GameObject particles = SceneKit.Obj("UnlockParticles", prefabs);
        particles.AddComponent<ParticleSystem>();
        // The small panel holds 2 rows at a height of 400, and the full panel holds 5 rows at a
        // height of 700, both 1000 wide.
        packs.smallPanelPrefab = Panel("SmallPanel", prefabs, 2, 400, particles);
        packs.panelPrefab = Panel("Panel", prefabs, 5, 700, particles);

        packs.purchaseDialog = SceneKit.CoinShop(root, purchaser);
        packs.starsShopDialog = SceneKit.StarsShop(root);

        UnlockDialog unlock = SceneKit.Dialog<UnlockDialog>("UnlockDialog", root, "unlock");
        // The pack title and the price are labels with no key, so UnlockDialog fills them with the
        // pack's own values.
        unlock.titleText = SceneKit.Label("packTitle", unlock.gameObject);
        unlock.starsText = SceneKit.Label("price", unlock.gameObject);
        SceneKit.Press("unlock", unlock.gameObject, unlock.OnUnlockClicked, "unlock");
        SceneKit.Press("moreStars", unlock.gameObject, unlock.OnMoreStarsClicked, "more_stars");
        SceneKit.Press("close", unlock.gameObject, unlock.Close, "close");
        packs.unlockDialog = unlock;

        // The rate dialog's title uses the "rate_title" key. Its two buttons use "rate" and
        // "later".
        RateDialog rate = SceneKit.Dialog<RateDialog>("RateDialog", root, "rate_title");
        SceneKit.Press("rate", rate.gameObject, rate.OnRateClicked, "rate");
        SceneKit.Press("later", rate.gameObject, rate.OnLaterClicked, "later");
        packs.rateDialog = rate;
    }

    private static GameObject Panel(string name, GameObject prefabs, int rowsCount, float height, GameObject particles)
    {
        GameObject go = SceneKit.Obj(name, prefabs);
        ((RectTransform)go.transform).sizeDelta = new Vector2(1000, height);
        PackPanel panel = go.AddComponent<PackPanel>();
        panel.header = SceneKit.Label("header", go);
        panel.rows = new PackRow[rowsCount];
        for (int i = 0; i < rowsCount; i++)
        {
            panel.rows[i] = Row(go, particles);
        }
        return go;
    }

    private static PackRow Row(GameObject parent, GameObject particles)
    {
        GameObject go = SceneKit.Obj("PackRow", parent);
        PackRow row = go.AddComponent<PackRow>();
        row.packTitle = SceneKit.Label("packTitle", go);
        // The starsToUnlock label gets its own CanvasGroup, so it can be faded out. At alpha 0,
        // Show leaves it out.
        row.experience = SceneKit.Label("starsToUnlock", go);
        row.experience.gameObject.AddComponent<CanvasGroup>();
        row.experienceIcon = SceneKit.Picture("starsToUnlockIcon", go, null);
        row.lockSpriteNormal = SceneKit.Art("lock");
        row.lockSpritePressed = SceneKit.Art("lock_pressed");
        row.playSpriteNormal = SceneKit.Art("play");
        row.playSpritePressed = SceneKit.Art("play_pressed");
        row.playButton = SceneKit.Press("play", go, null);
        // The play image starts on the normal play sprite. The lock sprites and the pressed
        // sprites are kept on the row for swapping later.
        row.playButton.GetComponent<Image>().sprite = row.playSpriteNormal;
        row.playButtonAnimator = row.playButton.gameObject.AddComponent<Animator>();
        row.playButtonAnimator.enabled = false;
        row.packCompletedSubrow = SceneKit.Obj("completedRow", go);
        // The three-stars picture is turned off right after it is made. Its completedRow parent
        // and the completed label stay active.
        SceneKit.Picture("packStars", row.packCompletedSubrow, SceneKit.Art("three_stars")).gameObject.SetActive(false);
        row.completed = SceneKit.Label("completed", row.packCompletedSubrow);
        row.particlesPrefab = particles;
        return row;
    }
}
