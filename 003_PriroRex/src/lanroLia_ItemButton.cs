/*
 * Shows one item slot of lanroLia_ItemBar as an image. Init picks the icon name from the item's
 * status, loads that icon through lanroLia_SceneManager.getIcon and turns its main texture into a
 * sprite. Command raises onClick to lanroLia_GlobalCustomEventScript, so Init must run before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ItemButton : MonoBehaviour, lanroLia_ObservableCustomEvent
{
    public List<lanroLia_CustomEvent> allCustomEvents;
    private lanroLia_ItemBar.Item currentItem;
    Image image;

    public event OnBtnEvents OnBtnEvents;

    public void changeVisibility(IconVisiblity visibility)
    {
        throw new NotImplementedException();
    }

    public void enableExecution(bool enable)
    {
        throw new NotImplementedException();
    }

    public void executeSpot()
    {
        throw new NotImplementedException();
    }

    public List<lanroLia_CustomEvent> getAllCustomEvents()
    {
        return allCustomEvents;
    }

    public void isInteractive(bool enable)
    {
        throw new NotImplementedException();
    }

    public void setText(string text, string addInfo = "")
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Subscribes to the global handler and raises onLoad on every call. ItemBar calls this again
    /// on each status change; the handler stays subscribed only once.
    /// </summary>
    public void Init(lanroLia_ItemBar.Item item, lanroLia_SceneManager scene)
    {
        // initialize events
        OnBtnEvents -= lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
        OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);

        this.currentItem = item;
        image = GetComponent<Image>();

        string iconName = string.Empty;

        // set alpha to 1
        Color targetColor = image.color;
        // Alpha is reset to 1 on every Init, whatever value it had before.
        targetColor.a = 1;
        image.color = targetColor;

        if(this.currentItem.status == lanroLia_ItemBar.ItemStatus.found)
        {
           iconName = this.currentItem.iconFound;
        }
        else if(this.currentItem.status == lanroLia_ItemBar.ItemStatus.timeOver)
        {
            iconName = this.currentItem.iconTimeOver;
        }
        else if(this.currentItem.status == lanroLia_ItemBar.ItemStatus.notFound)
        {
            iconName = this.currentItem.iconDefault;
        }
        else if(this.currentItem.status == lanroLia_ItemBar.ItemStatus.customIcon)
        {
            iconName = this.currentItem.customIconName;
        }

        // load icon:
        var iconTexture = scene.getIcon(iconName).mainTexture as Texture2D;
        // The sprite covers the whole texture with a centred pivot; the as cast gives null when
        // the main texture is not a Texture2D, and reading its width then throws.
        image.sprite = Sprite.Create(iconTexture, new Rect(0.0f, 0.0f, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));

    }

    void Start () {
    }

	public void Command()
    {
        // OnBtnEvents is invoked without a null check, so calling Command before Init throws.
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onClick);
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void changeIcon(string iconName)
    {
        throw new NotImplementedException();
    }
}
