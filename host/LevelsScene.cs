/*
 * Builds the levels scene and gives LevelsController the references it needs. The LevelRow built
 * under the inactive Prefabs object is the template the controller copies for each level. The
 * header, counters and list are live children of the canvas. The coin and stars shops start as
 * inactive dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The levels of one pack: LevelsController fills the list from its row prefab; counters and the
/// coin and stars shops.
/// </summary>
public static class LevelsScene
{
    public static void Build()
    {
        Canvas canvas = SceneKit.Canvas();
        GameObject root = canvas.gameObject;
        LevelsController levels = SceneKit.Obj("LevelsController", root).AddComponent<LevelsController>();
        Purchaser purchaser = SceneKit.Purchaser();
        GameObject prefabs = SceneKit.Prefabs();

        levels.canvas = canvas;
        levels.header = SceneKit.Label("header", root);
        SceneKit.Press("back", root, levels.OnBackPressed, "back");
        levels.coinsText = SceneKit.Counter("coins", root, levels.OnAddCoinsClicked);
        levels.starsText = SceneKit.Counter("stars", root, levels.OnAddStarsClick);
        levels.listContent = (RectTransform)SceneKit.Obj("list", root).transform;
        levels.listContent.sizeDelta = new Vector2(1080, 1600);
        // listContent, content and rowsParent are the same 1080x1600 RectTransform, so rows are
        // added straight into the list.
        levels.content = levels.listContent;
        levels.rowsParent = levels.listContent;

        GameObject row = SceneKit.Obj("LevelRow", prefabs);
        LevelRow levelRow = row.AddComponent<LevelRow>();
        levelRow.levelName = SceneKit.Label("levelName", row);
        // The play button gets no listener here, so tapping it does nothing unless a listener is
        // added to the copied row.
        levelRow.playButton = SceneKit.Press("play", row, null);
        levelRow.playButtonAnimator = levelRow.playButton.gameObject.AddComponent<Animator>();
        // The play animator starts disabled.
        levelRow.playButtonAnimator.enabled = false;
        GameObject stars = SceneKit.Obj("stars", row);
        levelRow.starsPanel = stars.AddComponent<StarsPanel>();
        levelRow.starsPanel.earnedSprite = SceneKit.Art("star");
        levelRow.starsPanel.emptySprite = SceneKit.Art("star_empty");
        // All five stars start on the empty sprite.
        levelRow.starsPanel.stars = new Image[5];
        for (int i = 0; i < levelRow.starsPanel.stars.Length; i++)
        {
            levelRow.starsPanel.stars[i] = SceneKit.Picture("star", stars, levelRow.starsPanel.emptySprite);
        }
        levels.levelRowPrefab = row;

        levels.purchaseDialog = SceneKit.CoinShop(root, purchaser);
        levels.starsShopDialog = SceneKit.StarsShop(root);
    }
}
