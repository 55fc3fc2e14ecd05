/*
 * Shows a window of a string list in a fixed set of Text slots and scrolls it one entry at a time
 * with a short animation. Update polls the DigiVert axis or the P and O keys every frame and calls
 * Next or Last. A running step sets blockAxis, so held input starts a new step only after the
 * current one ends. Each step slides the slot parent and the extra ScrollInText line by one line
 * height, then shifts currentIndex, refills the slots and snaps everything back to its start
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuScrolling : MonoBehaviour
{

    public Transform textParent;
    public Text[] TextsInOrder;

    public Text ScrollInText;

    public float fontSize = 24;
    private float heightFixForTwelveFont = 3;
    /// <summary>
    /// Line height in local units: 3 per 12 points of font size, plus the font size itself. For
    /// size 24 this is 3 * (24 / 12) + 24 = 30. It is recomputed in Start.
    /// </summary>
    private float heightOffsetForCurrentFontSize = 12;

    private string[] textList;

    /// <summary>
    /// Scroll speed in units per second. At 4 with a line height of 30, one step takes about 7.5
    /// seconds.
    /// </summary>
    public float ScrollSpeed = 4;
    private int currentIndex;

    private bool blockAxis;
    // Use this for initialization
    void Start()
    {
        heightOffsetForCurrentFontSize = heightFixForTwelveFont * (fontSize/12) + fontSize;
        // Loads a fixed sample list of ten words.
        NewTexts(new string[] { "Hallo", "ich", "Bin", "Ein", "Test", "ich", "bin", "ein", "langer", "Text" });
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetAxis("DigiVert") > .5f || Input.GetKey(KeyCode.P))
        {
            Next();
        }
        else if (Input.GetAxis("DigiVert") < -.5f || Input.GetKey(KeyCode.O))
        {
            Last();
        }
    }

    public void NewTexts(string[] texts)
    {
        currentIndex = 0;
        textList = texts;
        UpdateTexts();
    }

    public void UpdateTexts()
    {
        // Slot i shows entry currentIndex + i, or is blank when that index is outside the list, so
        // the window can run past the end.
        for (int i = 0; i < TextsInOrder.Length; i++)
        {
            if (currentIndex + i < textList.Length && currentIndex + i >= 0)
            {
                TextsInOrder[i].text = textList[currentIndex + i];
            }
            else
            {
                TextsInOrder[i].text = string.Empty;
            }
        }
    }

    public void Next()
    {
        if(blockAxis)
        {
            return;
        }
        // This simplifies to currentIndex > textList.Length - 2. Scrolling stops once the last
        // entry sits in the top slot; with ten entries the index reaches at most 9.
        if(currentIndex + TextsInOrder.Length > textList.Length - 1 + TextsInOrder.Length - 1)
        {
            return;
        }

        StartCoroutine(moveUp());
        blockAxis = true;
    }

    public void Last()
    {
        if (blockAxis)
        {
            return;
        }
        if(currentIndex - 1 < 0)
        {
            return;
        }
        StartCoroutine(moveDown());
        blockAxis = true;


    }
    private IEnumerator moveUp()
    {
        float offset = 0;
        Vector3 pos = textParent.localPosition;

        Vector3 calcPos = TextsInOrder[TextsInOrder.Length - 1].transform.localPosition;

        // The incoming line starts one line below the bottom slot and shows the entry just after
        // the window, or nothing past the end.
        calcPos.y -= heightOffsetForCurrentFontSize;
        ScrollInText.transform.localPosition = calcPos;

        if (currentIndex + TextsInOrder.Length < textList.Length)
        {
            ScrollInText.text = textList[currentIndex + TextsInOrder.Length];
        }
        else
        {
            ScrollInText.text = string.Empty;
        }

        // The parent and the incoming line rise together. The last frame may overshoot the line
        // height, and the reset below removes that.
        while (offset < heightOffsetForCurrentFontSize)
        {
            offset += ScrollSpeed * Time.deltaTime;
            textParent.localPosition = pos + new Vector3(0, offset, 0);
            ScrollInText.transform.localPosition = calcPos + new Vector3(0, offset, 0);
            yield return null;
        }

        // Refilling the slots one step further on and moving the parent back shows the same
        // picture that the finished slide ended on.
        currentIndex += 1;
        UpdateTexts();
        textParent.localPosition = pos;
        ScrollInText.transform.localPosition = calcPos;
        blockAxis = false;
    }

    private IEnumerator moveDown()
    {
        float offset = 0;
        Vector3 pos = textParent.localPosition;

        Vector3 calcPos = TextsInOrder[0].transform.localPosition;

        // Mirrors moveUp: the incoming line starts one line above the top slot and shows the entry
        // just before the window.
        calcPos.y += heightOffsetForCurrentFontSize;
        ScrollInText.transform.localPosition = calcPos;

        if (currentIndex - 1 >= 0)
        {
            ScrollInText.text = textList[currentIndex - 1];
        }
        else
        {
            ScrollInText.text = string.Empty;
        }

        while (offset > -heightOffsetForCurrentFontSize)
        {
            offset -= ScrollSpeed * Time.deltaTime;
            textParent.localPosition = pos + new Vector3(0, offset, 0);
            ScrollInText.transform.localPosition = calcPos + new Vector3(0, offset, 0);
            yield return null;
        }

        currentIndex -= 1;
        UpdateTexts();
        textParent.localPosition = pos;
        ScrollInText.transform.localPosition = calcPos;
        blockAxis = false;
    }
}
