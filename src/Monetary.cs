/// <summary>
/// IAP支付
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the purchasable product list and routes purchases. BuyProductID sends one product to the
/// SDK bridge and remembers a single callback; the SDK's success or missing-order callbacks then
/// credit the product through AddGoodsByProductID. Created lazily on first access as a plain
/// object, not a component.
/// </summary>
public class PurchaserManager
{
    private static PurchaserManager m_instance;

    public static PurchaserManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PurchaserManager();
            }

            return m_instance;
        }
    }

    //贝壳商品信息    金额 ID  货币类型
    private Product[] StoreProduct = null;
    /// <summary>
    /// The only product registered by Initialize, which copies these fields into a fresh Product
    /// instead of storing this instance.
    /// </summary>
    public Product NoAD = new Product
    {
        productId = "1",
        productType = "增值服务",
        productName = "去广告",
        productDesc = "永久去除被动广告",
        price = 6.0f,
        num = 1
    };


    /// <summary>
    /// 获取所有产品信息
    /// </summary>
    /// <returns></returns>
    public Product[] GetAllProduct()
    {
        // Creating the empty array here also makes IsInitialized report true, so a later
        // Initialize returns without adding products.
        if (StoreProduct == null)
        {
            StoreProduct = new Product[0];
        }

        return StoreProduct;
    }

    /// <summary>
    /// 获取商品信息通过Id
    /// </summary>
    /// <param name="storeid"></param>
    /// <returns></returns>
    public Product GetProductsByID(string storeid)
    {
        // Linear search by id that returns the first match or null. It reads StoreProduct
        // directly, so Initialize or GetAllProduct must have run first.
        for (int i = 0; i < StoreProduct.Length; i++)
        {
            if (StoreProduct[i].productId == storeid)
            {
                return StoreProduct[i];
            }
        }

        return null;
    }

    //需要初始化后才可以购买
    public void Initialize()
    {
        if (IsInitialized())
            return;
        Debug.Log("添加商品信息列表");
        List<Product> list = new List<Product>();
        list.Add(IniProduct(NoAD.productId, NoAD.productType, NoAD.productName, NoAD.productDesc, NoAD.price, NoAD.num));
        StoreProduct = list.ToArray();
    }

    private Product IniProduct(string productId, string productType, string productName, string productDesc, float price,
        int num)
    {
        return new Product()
        {
            price = price,
            productDesc = productDesc,
            productId = productId,
            productName = productName,
            productType = productType,
            num = num
        };
    }

    //IAP监听器是否可用
    private bool IsInitialized()
    {
        return StoreProduct != null;
    }

    #region "*"根据当前位置方法定制广告

    /// <summary>
    /// Refuses while BuyCallBack is set, so only one purchase with a callback can be in flight. A
    /// null callback leaves BuyCallBack null and does not block further purchases. Returns true
    /// only when the request reached the SDK.
    /// </summary>
    public bool BuyProductID(string storeid, System.Action<Product> callBack = null)
    {
        if (IsInitialized())
        {
            Product product = GetProductsByID(storeid);
            if (product != null && BuyCallBack == null)
            {
                BuyCallBack = callBack;
                InlandSdkTools.instance.BuyProduct(product);
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.productName));
                return true;
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                return false;
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return false;
        }
    }

    private Action<Product> BuyCallBack;

    public void OnPurchaseSuccess(string productId)
    {
        Debug.Log("购买成功回调" + productId);
        AddGoodsByProductID(productId);
    }

    /// <summary>
    /// Clears the pending callback without invoking it, which frees BuyProductID for the next
    /// purchase.
    /// </summary>
    public void OnPurchaseFailed(string msg)
    {
        Debug.Log("购买失败回调" + msg);
        if (BuyCallBack != null)
            BuyCallBack = null;
    }

    /// <summary>
    /// Orders recovered by the SDK are credited the same way as a normal success, including
    /// invoking any pending callback.
    /// </summary>
    public void CheckPayCallBack(string productId)
    {
        AddGoodsByProductID(productId);
        Debug.Log("掉单情况  直接添加");
    }

    /// <summary>
    /// Credits a product: invokes and clears the pending callback, adds the price to the stored
    /// total, and reports the payment to the SDK. Unknown ids credit nothing but still clear the
    /// pending callback.
    /// </summary>
    private void AddGoodsByProductID(string productId)
    {
        if (productId == string.Empty)
        {
            Debug.Log("提示");
            return;
        }

        Product product = GetProductsByID(productId);
        if (product != null)
        {
            if (BuyCallBack != null)
            {
                BuyCallBack(GetProductsByID(productId));
                BuyCallBack = null;
            }

            AddMonetary(product.price);
            //获取充值数据
            InlandSdkTools.instance.Pay(product.price, product.productId, 1, product.num);
        }

        BuyCallBack = null;
    }

    #endregion

    #region CDKEY  非必要接口

    public void UseRedemptionCode(string code)
    {
        InlandSdkTools.instance.UseCDKEY(code);
    }

    public void UseRedemptionSuccess(string productId)
    {
        Debug.Log("CDKEY兑换成功" + productId);
        Debug.Log("处理cdkey兑换");
    }

    public void UseRedemptionFailed(string msg)
    {
        Debug.Log("CDKEY兑换失败:" + msg);
        Debug.Log("提示cdkey兑换失败");
    }

    #endregion

    #region 监听购买

    private string key_allMonetary = "key_allMonetary";

    /// <summary>
    /// Read from the SDK on every access, like the running total in GetAllMonetary.
    /// </summary>
    public static float NOAD_MONETARY
    {
        get { return InlandSdkTools.instance.GetNoAdAmount(); }
    }

    /// <summary>
    /// 获取当前钱
    /// </summary>
    /// <returns></returns>
    public float GetAllMonetary()
    {
        return InlandSdkTools.instance.GetPayAmount();
    }

    //用于购买物品后的界面刷新
    public static event Action eventUpdateAllMonetary;

    /// <summary>
    /// Stores the SDK total plus the price under key_allMonetary (e.g. 6 + 6 stores 12). It then
    /// notifies listeners such as GameADManager, which re-checks the banner state.
    /// </summary>
    private void AddMonetary(float value)
    {
        //累计价值
        float amount = GetAllMonetary();
        PlayerPrefs.SetFloat(key_allMonetary, amount + value);

        if (eventUpdateAllMonetary != null)
            eventUpdateAllMonetary();
        Debug.Log("刷新购买情况（主要是去广告）");
    }

    #endregion
}

/// <summary>
/// 商品信息展示类
/// </summary>
public class Product
{
    public string productId;
    public string productType; //记录商品的类型(礼包/贝壳)
    public string productName;
    public string productDesc; //商品内容
    /// <summary>
    /// BuyProduct casts this to int when sending a purchase, so 6.5 would be sent as 6.
    /// </summary>
    public float price;
    /// <summary>
    /// Passed as the coin argument when the payment is reported to the SDK.
    /// </summary>
    public int num;
}
