/*
 * Groups a date with the product settings and discount tiers, each list holding the models defined
 * beside it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class ProductModel
    {
        public DateTime? currentDate { get; set; }

        public List<ProductSettingModel> productSettingList { get; set; }

        public List<ProductDiscountSettingModel> productDiscountSettingList { get; set; }
    }
}
