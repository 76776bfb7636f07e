/*
 * Holding the pointer on this UI object fills fillImage over one second and turns it from red to
 * green when full. Releasing after at least a second invokes onLongClick. Any release, and
 * disabling the object, clears the timer, empties the fill, restores red and hides fillGo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongClickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public UnityEvent onLongClick;

    [SerializeField]
    private GameObject fillGo;
    [SerializeField]
    private Image fillImage;

    private float requiredHoldTime = 1;

    private bool pointerDown = false;
    private float pointerDownTimer = 0;
    private Color green = new Color (0.10980392f, 0.78431374f, 0.16862746f);
    private Color red = new Color (0.78431374f, 0.10980392f, 0.10980392f);

    public void OnPointerDown (PointerEventData eventData)
    {
        pointerDown = true;
        fillGo.SetActive (true);
    }

    public void OnPointerUp (PointerEventData eventData)
    {
        if ((pointerDownTimer >= requiredHoldTime) && (onLongClick != null)) {
            onLongClick.Invoke ();
        }

        Reset ();
    }

    void Awake ()
    {
        // Reset uses fillImage and fillGo, so both must be assigned in the inspector before Awake
        // runs.
        Reset ();
    }

    void OnDisable ()
    {
        Reset ();
    }

    void Update ()
    {
        if (pointerDown) {
            pointerDownTimer += Time.deltaTime;
            // Example: after 0.5 s the fill is 0.5. The fill stops at 1 while the timer keeps
            // counting.
            fillImage.fillAmount = Mathf.Clamp01 (pointerDownTimer / requiredHoldTime);
            if (pointerDownTimer >= requiredHoldTime) {
                fillImage.color = green;
            }
        }
    }

    private void Reset ()
    {
        pointerDown = false;
        pointerDownTimer = 0;
        fillImage.fillAmount = 0;
        fillImage.color = red;
        fillGo.SetActive (false);
    }
}
