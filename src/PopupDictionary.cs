/*
 * Loads the popup config list from resources once at construction and serves lookups by PopupId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class PopupDictionary : AbstractFactory<PopupData, PopupId>
{
    private List<PopupData> _data = new List<PopupData>();

    public PopupDictionary()
    {
        Filling();
    }

    protected override void Filling()
    {
        _data = FileManager.LoadConfigFromResources<List<PopupData>>("PopupConfig");
    }

    public override PopupData GetObject(PopupId popupId)
    {
        // If several entries share an id, the first one in the config wins.
        PopupData data = _data.FirstOrDefault(entry => entry.PopupId == popupId);

        // A missing id is only logged; null is still returned, so callers must handle it.
        if (data == null)
        {
            Debug.Log("Missing data for Popup = " + popupId.ToString());
        }

        return data;
    }
}
