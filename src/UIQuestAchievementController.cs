/*
 * Keeps one on-screen entry per achievement model under Content. Both public entry points first
 * ask SocialManager to update its achievements. On the first call they build the entries from the
 * prefab, and on later calls they only rebind data to the entries already built.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestAchievementController : MonoBehaviour
{
    public GameObject PrefabUnitItem;
    public Transform Content;

    List<AchievementItem> ListItem = new List<AchievementItem>();
    public void OnUpdateAchievement()
    {
        onUpdateAchievementItem();
    }

    public void OnShow()
    {
        onUpdateAchievementItem();
    }

    public void OnHide()
    {
    }

    private void onUpdateAchievementItem()
    {
        SocialManager.Instance.OnUpdateAchievement();
        // Entries are built only while none exist. Later calls rebind by index, which assumes the
        // model list still has at least as many entries as ListItem, and any models added later
        // get no entry.
        if (ListItem.Count == 0)

        {

            for (int i = 0; i < SocialManager.Instance.ListModelAchievement.Count; i++)
            {
                onCreateObjectItem(SocialManager.Instance.ListModelAchievement[i]);
            }
        }
        else
        {
            for (int i = 0; i < ListItem.Count; i++)
            {
                ListItem[i].OnSetData(SocialManager.Instance.ListModelAchievement[i]);
            }
        }

    }
    /// <summary>
    /// Empties the tracked list and destroys every child of Content, so the next refresh would
    /// rebuild all entries.
    /// </summary>
    private void onClearData()
    {
        ListItem.Clear();
        foreach (Transform child in Content)
        {
            Destroy(child.gameObject);
        }
    }
    private void onCreateObjectItem(ModelAchievement model)
    {
        GameObject obj = Instantiate(PrefabUnitItem, Vector3.zero, Quaternion.identity, Content);
        // Scale is forced to one after parenting.
        obj.transform.localScale = Vector3.one;
        obj.name = model.name;

        AchievementItem itemChievement = obj.GetComponent<AchievementItem>();
        itemChievement.OnSetData(model);
        ListItem.Add(itemChievement);
    }
}
