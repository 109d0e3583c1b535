/*
 * Lists FANUC controller models as drop-down items and maps a chosen model string back to a
 * FuncType. The model strings end in "i" plus the number of a FuncType, and GetFuncType tests that
 * suffix.
 */
using Block;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVel.Commons
{
    public class FocasEnum
    {
        /// <summary>
        /// FANUC控制系统型号
        /// </summary>
        public static readonly Dictionary<string, string> FanucModels_Dic = new Dictionary<string, string>
        {
            { FOCASConst.FOCAS_METRIC, $"{0}i{(int)FuncType.Func4}"},

            { FOCASConst.FOCAS_METRIC2, $"{0}i{(int)FuncType.Func3}"},

            { FOCASConst.FOCAS_INCH, $"{1}i{(int)FuncType.Func4}"},

            { FOCASConst.FOCAS_INCH2, $"{1}i{(int)FuncType.Func3}"},
        };

        /// <summary>
        /// 获取FANUC控制系统型号
        /// </summary>
        public static List<ComboBoxItem> GetFanucModelscbItemList(bool isContainEmpty = true)
        {
            List<ComboBoxItem> itemTypes = new List<ComboBoxItem>();
            if (isContainEmpty)
            {
                itemTypes.Add(new ComboBoxItem(Constant.cbEmptyValue, Constant.cbEmptyText));
            }
            // Each entry's Value becomes the item's stored value, and its FOCASConst key becomes
            // the displayed Text.
            itemTypes.AddRange(FanucModels_Dic.Select(x => new ComboBoxItem(x.Value, x.Key)));
            return itemTypes;
        }

        public static FuncType GetFuncType(string controllerType)
        {
            if (!string.IsNullOrEmpty(controllerType))
            {
                // Only the suffix "i" followed by Func3's number selects Func3. Null, empty or any
                // other string falls back to Func4.
                if (controllerType.EndsWith("i" + (int)FuncType.Func3))
                {
                    return FuncType.Func3;
                }
            }
            return FuncType.Func4;
        }
    }
}
