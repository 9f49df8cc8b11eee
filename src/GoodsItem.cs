/*
 * Store UI entry. SetAsExample binds it to a StoreItems entry, and RefreshText fills the icon and
 * localized texts once Store is initialized. Buy sends paid items to Store and free ones through a
 * rewarded video.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class GoodsItem : MonoBehaviour {
    [SerializeField] Text title;
    [SerializeField] Image ico;
    [SerializeField] Text descriptions;
    [SerializeField] Text price;
    [SerializeField] TypeGoods typeGoods;
    [SerializeField] public StoreGoodsKey Key;
    private void Awake() {
        var spriteSize = ico.sprite.textureRect.size;
        // Keeps the icon's current height and sets its width from the sprite's aspect ratio: a
        // 200x100 sprite at height 50 gets width 100.
        ico.rectTransform.sizeDelta = new Vector2(spriteSize.x / spriteSize.y * ico.rectTransform.sizeDelta.y, ico.rectTransform.sizeDelta.y);
    }

    public void SetAsExample(StoreItems.StoreItem item) {
        Key = (StoreGoodsKey)item.key;
        typeGoods = item.typeGoods;
        // Texts are cleared so nothing stale shows until RefreshText runs, which may happen later
        // through Store.InitedEvent.
        title.text = descriptions.text = price.text = string.Empty;

        if (Store.IsInitialized())
            RefreshText();
        else
            Store.InitedEvent += RefreshText;
    }

    public void RefreshText() {
        // Unsubscribing first makes a deferred call run only once. Removing a handler that was
        // never added has no effect.
        Store.InitedEvent -= RefreshText;
        var item = StoreItems.Get(Key);
        ico.sprite = item.ico;
        // Runs the aspect fit again for the newly assigned sprite.
        Awake();
        // Store registers only products that are not Free, so Free items keep empty texts.
        if (item.productType != MyProductType.Free) {
            title.text = Store.GetProductLocalizedTitleByID(Key).ToUpper();
            descriptions.text = Store.GetProductLocalizedDescriptionByID(Key);
            price.text = Store.GetProductLocalizedPriceByID(Key);
        }
    }

    public TypeGoods GetTypeGoods {
        get {
            return typeGoods;
        }
    }

    public void Buy() {
        // Price text stays empty until RefreshText gets a price from an initialized Store, so taps
        // before that are ignored.
        if (price.text == string.Empty)
            return;
        var item = StoreItems.Get(Key);
        if (item.productType != MyProductType.Free) {
            Store.BuyGoods(Key);
        } else {
            // The string passed to the ad callback goes to Store.BuyComplite, which grants the
            // reward.
            AdData.ShowVideoAd(Key, (string value) => {
                Store.BuyComplite(value);
            });
        }
    }
}
