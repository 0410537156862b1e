/*
 * Each Populate destroys the previous rows and builds one row per shop item from the template,
 * wiring the row's button to the buy callback with its item. The price reads BUY for items with a
 * product id, FREE for items without a cost, and the cost otherwise. The remembered scroll target
 * is applied again after every rebuild.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

// Rows made from ItemTemplate (children Name, Price and a Button); VisibleCount rows show at a
// time, scrolled to the initial item.
public class ShopItemList : MonoBehaviour
{
    public GameObject ItemTemplate;
    public int VisibleCount = 4;

    readonly List<ShopItemTemplate> items = new List<ShopItemTemplate>();
    readonly List<GameObject> rows = new List<GameObject>();
    ShopItemTemplate scrollTarget;

    public void Populate(IEnumerable<ShopItemTemplate> shopItems, Action<ShopItemTemplate> buy)
    {
        // Destroy is deferred to the end of the frame, so the old rows are also removed from the
        // list straight away.
        rows.ForEach(Destroy);
        rows.Clear();
        items.Clear();
        foreach (ShopItemTemplate item in shopItems)
        {
            GameObject row = Instantiate(ItemTemplate, ItemTemplate.transform.parent);
            row.name = item.Id;
            row.transform.Find("Name").GetComponent<Text>().text = Lang.Tran(item.Name);
            Text price = row.transform.Find("Price").GetComponent<Text>();
            if (item.ProductId != "")
            {
                price.text = Lang.Tran("shop-buy", "BUY");
            }
            else if (item.Cost == null)
            {
                price.text = Lang.Tran("shop-free", "FREE");
            }
            else
            {
                price.text = item.Cost.amount + " " + item.Cost.type;
            }
            row.transform.Find("Buy").GetComponent<Button>().onClick.AddListener(() => buy(item));
            items.Add(item);
            rows.Add(row);
        }
        SetInitialScrollToItem(scrollTarget);
    }

    public void SetInitialScrollToItem(ShopItemTemplate item)
    {
        scrollTarget = item;
        // An item that is not in the list gives index -1, which clamps to 0. With 10 rows and
        // VisibleCount 4, item 8 clamps to 6, so rows 6 to 9 show.
        int first = Mathf.Clamp(items.IndexOf(item), 0, Mathf.Max(0, items.Count - VisibleCount));
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].SetActive(i >= first && i < first + VisibleCount);
        }
    }
}
