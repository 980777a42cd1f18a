/*
 * Pages a horizontal strip of children, each 800 local units wide, by sliding its x to a multiple
 * of -800. Swipes of the mouse or first touch, or calls to Next and Back, set a target, and Update
 * eases toward it. The page index is -x/800, and the back and next buttons are hidden at the first
 * and last page.
 */
using UnityEngine;

public class ScrollViewControl : MonoBehaviour
{
    public float speedScroll = 0.2f;
    public float deltaScroll = 50f;

    public GameObject backButton;
    public GameObject nextButton;

    /// <summary>
    /// Page width in local units; page k sits at x = -800k.
    /// </summary>
    int delta = 800;
    RectTransform _rectTran;

    float beginMouse;
    Vector3 newPosition;
    bool move;

    void Awake()
    {
        _rectTran = gameObject.GetComponent<RectTransform>();
        _rectTran.localPosition = new Vector3(0f, _rectTran.localPosition.y, _rectTran.localPosition.z);
        newPosition = _rectTran.localPosition;
        CheckScroll();
    }

    public void Next()
    {
        if (_rectTran.localPosition.x <= 0f && _rectTran.localPosition.x >= -delta * (_rectTran.transform.childCount - 1))
        {
            // Rounds to the nearest page and steps one further. With 3 children and x = -790, the
            // page is -1, which is above -2, so the target becomes -1600; at the last page the
            // target stays unchanged.
            if (Mathf.RoundToInt(_rectTran.localPosition.x / delta) > -(_rectTran.transform.childCount - 1))
                newPosition = new Vector3((Mathf.RoundToInt(_rectTran.localPosition.x / delta) - 1) * delta, _rectTran.localPosition.y, _rectTran.localPosition.z);
        }
        move = true;
        CheckScroll();
    }

    public void Back()
    {
        if (_rectTran.localPosition.x <= 0f && _rectTran.localPosition.x >= -delta * (_rectTran.transform.childCount - 1))
        {
            if (Mathf.RoundToInt(_rectTran.localPosition.x / delta) < 0)
                newPosition = new Vector3((Mathf.RoundToInt(_rectTran.localPosition.x / delta) + 1) * delta, _rectTran.localPosition.y, _rectTran.localPosition.z);
        }
        move = true;
        CheckScroll();
    }


    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            MouseDown();
        }

        if (Input.GetMouseButtonUp(0))
        {
            MouseUp();
        }

        if (move)
        {
            MoveLerp();
        }
    }
    public void MouseDown()
    {
        beginMouse = Input.mousePosition.x;

        move = false;
    }

    public void MouseUp()
    {
        // Only a swipe longer than deltaScroll pixels changes the page; a leftward swipe goes to
        // Next. move is set either way, so a short swipe eases back to the current target.
        if (Mathf.Abs(Input.mousePosition.x - beginMouse) > deltaScroll)
        {
            if (Input.mousePosition.x < beginMouse)
            {
                Next();
            }
            else
            {
                Back();
            }

        }

        move = true;
    }

    void MoveLerp()
    {
        if (Mathf.Abs(newPosition.x - _rectTran.localPosition.x) > 1f)
        {
            // Covers the fraction speedScroll times deltaTime of the remaining gap each frame,
            // then snaps once within 1 unit.
            _rectTran.localPosition = Vector3.Lerp(_rectTran.localPosition, newPosition, speedScroll * Time.deltaTime);
        }
        else
        {
            _rectTran.localPosition = newPosition;
            move = false;
        }
    }

    void CheckScroll()
    {
        // Uses the target rather than the current position, so the buttons update as soon as a
        // page change starts.
        backButton.SetActive(newPosition.x != 0f);

        nextButton.SetActive(newPosition.x != -(_rectTran.childCount - 1) * delta);
    }
}
