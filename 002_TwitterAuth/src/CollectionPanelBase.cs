using UnityEngine;

public class CollectionPanelBase : MonoBehaviour
{
    void Start()
    {
        // The flag picks the panel type: a prefab copy's UICollectionPanel component, or a plain
        // CollectionPanel that OnGUI draws.
        if (isUICollectPanel)
        {
            GameObject obj = (GameObject)Instantiate(UICPPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            realCollectionPanel = obj.GetComponent<UICollectionPanel>();
        }
        else
        {
            realCollectionPanel = new CollectionPanel();
        }
        // Init runs in Start, after Awake has set instance, so btnRect and the other calls depend
        // on Start having assigned the panel.
        realCollectionPanel.Init();

    }
    void Awake()
    {
        // The static instance lets other scripts reach the panel through btnRect.
        instance = this;
    }

    bool isUICollectPanel = true;
    public GameObject UICPPrefab;
    IColectionPanel realCollectionPanel;

    public static CollectionPanelBase instance;

    public static Rect btnRect
    {
        get
        {
            return instance.realCollectionPanel.getBtnRect();
        }
    }

    void Update()
    {
        // Skips per-frame updates while no panel is assigned.
        if (realCollectionPanel == null)
            return;
        realCollectionPanel.updateCP();
    }

    public bool isPanelShowing()
    {
        return realCollectionPanel.isPanelShowing();
    }

    //Collection panel manager
    public void drawPanel()
    {
        realCollectionPanel.drawPanel();
    }

    public void showPanel(int _collectionNumber, int _itemNumber, Vector2 _pos)
    {
        // Forwards with itsTask set to false.
        showPanel(_collectionNumber, _itemNumber, _pos, false);
    }

    public void showPanel(int _collectionNumber, int _itemNumber, Vector2 _pos, bool itsTask)
    {
        realCollectionPanel.showPanel(_collectionNumber, _itemNumber, _pos, itsTask);
    }

    void OnGUI()
    {
        // The prefab-based panel is not drawn here.
        if(!isUICollectPanel)
        {
            realCollectionPanel.drawPanel();
        }
    }
}
