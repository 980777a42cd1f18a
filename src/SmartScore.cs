using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number on a Text that counts up or down to its new value over timeCount real seconds.
/// </summary>
[RequireComponent(typeof(Text))]
public class SmartScore : MonoBehaviour
{
    public float timeCount = 0.5f;

    private Text text;
    private int value;
    private float displayValue;
    private IEnumerator coroutineCount;

    // Fetched on first use: a parent's OnEnable may set the number before this object wakes.
    Text Label
    {
        get
        {
            if (text == null) text = GetComponent<Text>();
            return text;
        }
    }

    public void Inital(int newValue)
    {
        StopCount();
        value = newValue;
        ShowValue();
    }

    public void AddSccore(int delta)
    {
        value += delta;
        StopCount();
        // A hidden counter can't run a coroutine, so it shows the total at once.
        if (!gameObject.activeInHierarchy)
        {
            ShowValue();
            return;
        }
        coroutineCount = CountToValue();
        StartCoroutine(coroutineCount);
    }

    public void StopDisplayText()
    {
        StopCount();
        ShowValue();
    }

    IEnumerator CountToValue()
    {
        float speed = Mathf.Abs(value - displayValue) / timeCount;
        while (displayValue != value)
        {
            displayValue = Mathf.MoveTowards(displayValue, value, speed * Time.unscaledDeltaTime);
            Label.text = Mathf.RoundToInt(displayValue).ToString();
            yield return null;
        }
        coroutineCount = null;
    }

    void StopCount()
    {
        if (coroutineCount != null)
        {
            StopCoroutine(coroutineCount);
            coroutineCount = null;
        }
    }

    void ShowValue()
    {
        displayValue = value;
        Label.text = value.ToString();
    }
}
