/*
 * Builds one marker per entry in a list of glass capacities, spaced and sized by how many there
 * are. Each marker reports clicks back here by index. A click switches the game controller to that
 * item unless input is disabled. The panel also passes solved and star states through to each
 * marker and counts the stars that are showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItemsPanel : MonoBehaviour {

    public GameObject[] smallGlassesPrefabs;

    LevelItemMark[] items;
    GameController gameController;

    public void SetSelected(int index)
    {
        Debug.Log("Vials Panel: set selected " + index);
        foreach (LevelItemMark item in items)
        {
            item.SetSelected(false);
        }
        items[index].SetSelected(true);
    }

    public void SetGameController(GameController gameController)
    {
        this.gameController = gameController;
    }

    public void SetItemsVisible(int[] itemsCapacity)
    {
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        // Grids of up to 3 items use a gap of 20, up to 6 a gap of 10, and larger ones no gap with
        // narrower cells (60 wide up to 8, otherwise 50). For example, 5 items get a gap of 10 and
        // keep the current cell size.
        if (itemsCapacity.Length <=3 )
        {
            grid.spacing = new Vector2(20, 0);
        }
        else if (itemsCapacity.Length <= 6)
        {
            grid.spacing = new Vector2(10, 0);
        }
        else if(itemsCapacity.Length <= 8)
        {
            grid.spacing = new Vector2(0, 0);
            grid.cellSize = new Vector2(60, 75);
        }
        else
        {
            grid.spacing = new Vector2(0, 0);
            grid.cellSize = new Vector2(50, 75);
        }

        for(int i = 0; i < gameObject.transform.childCount; ++i)
        {
            Transform child = gameObject.transform.GetChild(i);
            Destroy(child.gameObject);
        }
        // Destroy takes effect only later in the frame, so the old children are detached now to
        // keep them out of the grid alongside the new markers.
        gameObject.transform.DetachChildren();
        items = new LevelItemMark[itemsCapacity.Length];

        for (int i = 0; i < itemsCapacity.Length; ++i)
        {
            int capacity = itemsCapacity[i];
            GameObject prefab = null;
            // Capacities 2 to 7 map to prefabs 0 to 5; any other capacity creates no marker and
            // leaves that slot in items empty.
            switch (capacity)
            {
                case 2: prefab = smallGlassesPrefabs[0];
                    break;
                case 3: prefab = smallGlassesPrefabs[1];
                    break;
                case 4: prefab = smallGlassesPrefabs[2];
                    break;
                case 5: prefab = smallGlassesPrefabs[3];
                    break;
                case 6: prefab = smallGlassesPrefabs[4];
                    break;
                case 7: prefab = smallGlassesPrefabs[5];
                    break;
            }
            if (prefab == null)
                continue;

            GameObject item = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
            item.transform.SetParent(gameObject.transform);
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.SetActive(true);

            LevelItemMark mark = item.GetComponent<LevelItemMark>();
            // The index matches the position in itemsCapacity, so clicks and SetSolved or SetStar
            // calls refer to the same item.
            mark.SetIndex(i);
            mark.SetParentPanel(this);
            items[i] = mark;

            item.GetComponent<LevelItemMark>().enabled = true;
            item.GetComponent<Image>().enabled = true;
            item.GetComponent<Button>().enabled = true;
        }
        SetSelected(0);
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnItemClicked(int item)
    {
        if (gameController.IsInputDisabled())
            return;

        gameController.SwitchToItem(item, true);
        SetSelected(item);
    }

    public void SetSolved(int index, bool solved)
    {
        items[index].SetSolved(solved);
    }

    public void SetStar(int index, bool starShown)
    {
        // Out-of-range indexes are ignored here, unlike in SetSolved.
        if(index >= 0 && index < items.Length)
        {
            items[index].SetStarShown(starShown);
        }
    }

    /// <summary>
    /// Counts markers whose star object is active, so a star still waiting out its 1.5 second delay
    /// is not counted.
    /// </summary>
    public int GetStars()
    {
        int stars = 0;
        foreach(LevelItemMark item in items)
        {
            if (item.star.gameObject.activeSelf)
                ++stars;
        }
        return stars;
    }
}
