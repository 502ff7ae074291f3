/*
 * Maps each ProductId to its App Store and Google Play identifiers; GetId returns the entry for an
 * id, or null when the list has none.
 */
using System;
using System.Collections.Generic;

public class IAPHelper 
{
    private static List<ProductIdConf> products = new List<ProductIdConf>()
    {
        new ProductIdConf(ProductId.NoAds)
    };

    public class ProductIdConf
    {
        public ProductId Id;

        public string Apple;
        public string Google;

        public ProductIdConf(ProductId id, string apple, string google)
        {
            Id = id;

            Apple = apple;
            Google = google;
        }

        public ProductIdConf(ProductId id)
        {
            Id = id;

            // The single-id form uses the lowercased enum name for both stores, so NoAds becomes
            // noads.
            Apple = id.ToString().ToLower();
            Google = id.ToString().ToLower();
        }
    }

    public static ProductIdConf GetId(ProductId id)
    {
        return products.Find((f) => {return f.Id == id;});
    }
}

public enum ProductId
{
	NoAds = 0,
}
