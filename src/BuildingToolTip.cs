/*
 * Shows a tooltip panel with this element's title and description while the pointer is over it,
 * and keeps the panel next to the mouse every frame. The panel is the parent of the title text and
 * starts hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class BuildingToolTip : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] string title;
    [SerializeField] string discription;

    [SerializeField] TextMeshProUGUI ToolTipUiTitle;
    [SerializeField] TextMeshProUGUI ToolTipUiDisc;

    GameObject rootToolTip;

    Vector3 ToolTipSize;
    bool isOver = false;
    // Start is called before the first frame update
    void Start()
    {
        rootToolTip = ToolTipUiTitle.transform.parent.gameObject;
        rootToolTip.SetActive(false);
        Vector3 tempsize = rootToolTip.GetComponent<RectTransform>().sizeDelta;
        // Half the panel size plus 3 pixels, so a 200x100 panel gets an offset of (103, 53) and
        // sits beside the cursor rather than under it.
        ToolTipSize = new Vector3(tempsize.x/2 + 3, tempsize.y/2 + 3, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (isOver)
        {
            rootToolTip.transform.position = ToolTipSize + Input.mousePosition;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        rootToolTip.SetActive(true);
        ToolTipUiTitle.text = title;
        ToolTipUiDisc.text = discription;
        isOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Moving off onto the tooltip panel itself keeps it open.
        if(eventData.pointerCurrentRaycast.gameObject == rootToolTip)
        {
            return;
        }
        rootToolTip.SetActive(false);
        isOver = false;
    }
}
