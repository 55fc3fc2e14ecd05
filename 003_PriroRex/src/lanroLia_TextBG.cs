/*
 * Sizes a background pane to the width of a TextMesh's text and fades both together. Start keeps
 * the pane's scale as the base and stretches only its x scale to the measured text width.
 * setTransparency gives the text colour and the pane material the same alpha.
 */
using UnityEngine;

public class lanroLia_TextBG : MonoBehaviour {

	private float size;
	public Transform pane;
	public TextMesh textMesh;
	private Vector3 ratio;
	private TextSize textSize;
	public float diff = 6;
    public float factor = 1;
	private float tfactor = 0.105f;
	Color oldColor;

    public TextMesh TextMesh
    {
        get
        {
            return textMesh;
        }
        set
        {
            textMesh = value;
        }
    }
	
	void Awake ()
	{
		if (textMesh == null)
        {
			textMesh = GetComponent<TextMesh>();
        }
	}

	void Start () {
		ratio = pane.transform.localScale;
		textSize = TextSize.Instance;
		updateBGSize();
		
	}
	
	// Update is called once per frame
	void Update () {
	   
	}
	
	public void setTransparency(float alpha)
	{
		Color c = textMesh.color;
		c.a = alpha;
		textMesh.color = c;
			
		Color c1 = pane.GetComponent<Renderer>().material.color;
		c1.a = alpha;
		pane.GetComponent<Renderer>().material.color = c1;
		
	}
	
	void updateBGSize()
	{
		if (textMesh.text == string.Empty)
        {
			// Destroy takes effect at the end of the frame, so the sizing below still runs.
			Destroy(gameObject);
        }
			
		size = textMesh.text.Length;
		Vector3 s = ratio;
        // x scale = text width × tfactor × factor. For example, a width of 20 with factor 1 gives
        // 20 × 0.105 = 2.1.
        s.x = textSize.GetTextWidth(textMesh.text) * (tfactor * factor);
		pane.GetComponent<Transform>().localScale = s;
	}
}
