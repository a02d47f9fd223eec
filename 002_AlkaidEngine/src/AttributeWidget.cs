/*
 * Holds an attribute row's root object, icon and two labels; SetRootActive shows or hides the
 * root, and Clear does nothing.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttributeWidget : IMemory
{
    public GameObject Root;
    public Image      Icon;
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Value;

    public void Clear()
    {

    }

    public void SetRootActive(bool active)
    {
        Root.gameObject.SetActive(active);
    }
}
