/*
 * Fills a small UI row with one icon and a value label, set for either a range or a storage
 * amount.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IconInformation : MonoBehaviour
{
    public List<Sprite> iconList = new List<Sprite>();

    public InformationType informationType;
    public int valueCurrent;
    public int valueMax;
    public Image icon;
    public Text currentText;
    public Text text;
    public Text divider;

    public enum InformationType
    {
        Range, StorageAmount
    }

    public void SetInformation(InformationType informationType, int valueCurrent, int valueMax)
    {
        this.informationType = informationType;
        this.valueCurrent = valueCurrent;
        this.valueMax = valueMax;

        // The enum value picks the sprite, so iconList must hold the Range sprite at index 0 and
        // the StorageAmount sprite at index 1.
        icon.sprite = iconList[(int)informationType];

        if (informationType == InformationType.StorageAmount)
        {
            // For example, 12 of 50 shows as 12|50, while a range shows only its maximum.
            text.text = valueCurrent + "|" + valueMax;
        }
        else
        {
            text.text = "" + valueMax;
        }
    }
}
