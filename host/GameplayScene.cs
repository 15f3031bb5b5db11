/*
 * Builds the gameplay scene and hands every part to GameController by setting its public fields,
 * because the controller reaches its parts only through those references. The glass, layer and
 * mark templates are built under the inactive Prefabs object and stay dormant there until they are
 * cloned. The bottles, the marks panel and the bottle effect are live children of the canvas, each
 * wired back to the same controller. The pause and coin shop dialogs start inactive, as
 * SceneKit.Dialog builds them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay screen: GameController with its glass prefabs (2 to 7 letters), the eight letter
/// bottles, the marks of the glasses, the bottle effect, and the pause and coin shop dialogs.
/// </summary>
public static class GameplayScene
{
    public static void Build()
    {
        GameObject root = SceneKit.Canvas().gameObject;
        GameController game = SceneKit.Obj("GameController", root).AddComponent<GameController>();
        Purchaser purchaser = SceneKit.Purchaser();
        GameObject prefabs = SceneKit.Prefabs();

        // Tapping the coins counter opens the coin shop through OnAddCoinsClicked.
        game.coinsText = SceneKit.Counter("coins", root, game.OnAddCoinsClicked);
        game.glassesParent = (RectTransform)SceneKit.Obj("Glasses", root).transform;

        // A single layer prefab is shared by all six glass prefabs.
        GameObject layer = Layer(prefabs);
        game.glassPrefabs = new GameObject[6];
        // The slot is capacity minus 2, the same lookup GameController.Start uses. A five-letter
        // word gets glassPrefabs[3], named "Glass5". Words shorter than 2 or longer than 7 letters
        // have no prefab.
        for (int capacity = 2; capacity <= 7; capacity++)
        {
            game.glassPrefabs[capacity - 2] = GlassPrefab(prefabs, capacity, layer);
        }

        GameObject bottles = SceneKit.Obj("Bottles", root);
        BottlesPanel panel = bottles.AddComponent<BottlesPanel>();
        panel.gameController = game;
        game.bottlesPanel = panel;
        // Eight bottles cap the number of distinct letters a level can show. InflateBottles hides
        // the bottles beyond the level's letter count.
        panel.bottleLetters = new BottleLetter[8];
        Sprite[] liquids = new Sprite[8];
        Color[] colors = new Color[8];
        for (int i = 0; i < liquids.Length; i++)
        {
            liquids[i] = SceneKit.Art("liquid" + (i + 1));
            // Each bottle gets its own colour on a simple gradient: bottle 0 is (0, 1, 0.5) and
            // bottle 4 is (0.5, 0.5, 0.5).
            colors[i] = new Color(i / 8f, 1f - i / 8f, 0.5f);
        }
        for (int i = 0; i < panel.bottleLetters.Length; i++)
        {
            GameObject go = SceneKit.Obj("bottle", bottles);
            BottleLetter bottle = go.AddComponent<BottleLetter>();
            go.AddComponent<Image>();
            bottle.button = go.AddComponent<Button>();
            go.AddComponent<Animator>();
            bottle.letterTextView = SceneKit.Label("letter", go);
            bottle.countTextView = SceneKit.Label("count", go);
            // The liquid image starts with no sprite. All bottles share the same liquids and
            // colors arrays.
            bottle.liquid = SceneKit.Picture("liquid", go, null);
            bottle.liquids = liquids;
            bottle.colors = colors;
            panel.bottleLetters[i] = bottle;
        }

        GameObject marks = SceneKit.Obj("Marks", root);
        game.levelItemsPanel = marks.AddComponent<LevelItemsPanel>();
        marks.AddComponent<GridLayoutGroup>();
        // Six mark prefabs are built, the same number as the glass prefabs.
        game.levelItemsPanel.smallGlassesPrefabs = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            game.levelItemsPanel.smallGlassesPrefabs[i] = Mark(prefabs);
        }

        GameObject effect = SceneKit.Obj("BottleEffect", root);
        effect.AddComponent<Animator>();
        game.bottleEffect = effect.AddComponent<BottleEffect>();
        // OnWordCorrect writes "+3" into this label before it plays the effect.
        game.bottleEffect.coinRewardPerBottle = SceneKit.Label("reward", effect);

        SceneKit.Press("hint", root, game.OnHintClicked, "hint");
        SceneKit.Press("moreLetters", root, game.OnMoreLettersClicked, "more_letters");
        SceneKit.Press("pause", root, game.OnPauseClicked, "pause");
        SceneKit.Obj("PurpleBottleWithCork", root).AddComponent<PurpleBottleWithCork>();

        // The title and the button labels get localization keys, so they follow the current
        // language.
        PauseDialog pause = SceneKit.Dialog<PauseDialog>("PauseDialog", root, "pause");
        pause.gameController = game;
        SceneKit.Press("resume", pause.gameObject, pause.OnResume, "resume");
        SceneKit.Press("menu", pause.gameObject, pause.OnMenu, "menu");
        SceneKit.Press("close", pause.gameObject, pause.OnClosePressed, "close");
        game.pauseDialog = pause;
        game.purchaseDialog = SceneKit.CoinShop(root, purchaser);
    }

    private static GameObject Layer(GameObject prefabs)
    {
        GameObject go = SceneKit.Obj("Layer", prefabs);
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 0);
        LiquidLayer layer = go.AddComponent<LiquidLayer>();
        go.AddComponent<Image>();
        go.AddComponent<CanvasGroup>();
        layer.normalLetter = SceneKit.Label("letter", go);
        layer.hintedLetter = SceneKit.Label("hintedLetter", go);
        // The letter field starts on the normal label. The hinted label and the inactive hint
        // effect sit beside it.
        layer.letter = layer.normalLetter;
        layer.hintedEffect = SceneKit.Obj("hintEffect", go, false);
        return go;
    }

    private static GameObject GlassPrefab(GameObject prefabs, int capacity, GameObject layer)
    {
        GameObject go = SceneKit.Obj("Glass" + capacity, prefabs);
        Glass glass = go.AddComponent<Glass>();
        glass.capacity = capacity;
        glass.layerHeight = 60;
        glass.layerPrefab = layer;
        glass.layersParent = (RectTransform)SceneKit.Obj("layers", go).transform;
        // The particles object is built inactive, so its ParticleSystem stays off until something
        // turns it on.
        glass.particles = SceneKit.Obj("particles", go, false).AddComponent<ParticleSystem>();
        return go;
    }

    private static GameObject Mark(GameObject prefabs)
    {
        GameObject go = SceneKit.Obj("mark", prefabs);
        LevelItemMark mark = go.AddComponent<LevelItemMark>();
        mark.defaultSprite = SceneKit.Art("glass");
        mark.solvedSprite = SceneKit.Art("glass_solved");
        // The mark's Image starts on the default sprite, so an unsolved mark shows as "[mark]
        // <glass>".
        go.AddComponent<Image>().sprite = mark.defaultSprite;
        go.AddComponent<Button>().onClick.AddListener(mark.OnClick);
        mark.star = SceneKit.Picture("markStar", go, SceneKit.Art("star"));
        mark.star.gameObject.AddComponent<Animator>();
        // Unlike a glass's particles, a mark's particles object is left active.
        mark.particles = SceneKit.Obj("particles", go).AddComponent<ParticleSystem>();
        return go;
    }
}
