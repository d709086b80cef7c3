/*
 * Holds one product's inspector-edited settings for the IAP manager: its key and type, an exclude
 * flag, and its id on each store. Every value is a private serialized field behind a read-only
 * property, so it changes only through Unity serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductData : Melmera.IAP.IProductData
{
    [SerializeField]
    private string m_key;
    [SerializeField]
    private Melmera.IAP.ProductTypeU m_type;
    /// <summary>
    /// An empty per-store key makes Init skip the product on that store's platform; on Android only
    /// the key of the chosen store counts.
    /// </summary>
    [SerializeField]
    private string m_googleKey;
    [SerializeField]
    private string m_amazonKey;
    [SerializeField]
    private string m_samsungKey;
    [SerializeField]
    private string m_tizenKey;
    [SerializeField]
    private string m_iosKey;
    [SerializeField]
    private string m_macKey;
    [SerializeField]
    private string m_windowsKey;
    /// <summary>
    /// Excluded products are skipped by IAPManager.Init before any store key is checked.
    /// </summary>
    [SerializeField]
    private bool m_exclude;

    public string key
    {
        get
        {
            return m_key;
        }
    }

    public Melmera.IAP.ProductTypeU type
    {
        get
        {
            return m_type;
        }
    }

    public bool exclude
    {
        get
        {
            return m_exclude;
        }
    }

    public string googleKey
    {
        get
        {
            return m_googleKey;
        }
    }

    public string amazonKey
    {
        get
        {
            return m_amazonKey;
        }
    }

    public string samsungKey
    {
        get
        {
            return m_samsungKey;
        }
    }

    public string tizenKey
    {
        get
        {
            return m_tizenKey;
        }
    }

    public string iosKey
    {
        get
        {
            return m_iosKey;
        }
    }

    public string macKey
    {
        get
        {
            return m_macKey;
        }
    }

    public string windowsKey
    {
        get
        {
            return m_windowsKey;
        }
    }
}
