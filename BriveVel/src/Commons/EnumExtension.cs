/*
 * Turns an enum type into display text and into ComboBoxItem lists for combo boxes. GetEnumText
 * reads the TextAttribute on the field whose name matches the value, and falls back to that name.
 * The list builders only use the passed value to reach its type. They then walk its members and
 * differ only in what goes into each item's value and text: the name for both, the integer with
 * the name, the name with the attribute text, or the attribute text for both. Each builder can put
 * the Constant empty item first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BriveVel.Commons
{
    public static class EnumExtension //枚举扩展
    {
        /// <summary>
        /// 获取描枚举的描述
        /// </summary>
        public static string GetEnumText(this Enum enumValue)
        {
            //获取类型字段
            FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            //获取类型为text Attribute的集合
            TextAttribute attribute = (TextAttribute)fieldInfo?.GetCustomAttribute(typeof(TextAttribute));
            // If ToString names no field, for example an undefined value 99 that prints "99",
            // fieldInfo and attribute are null and the plain string is returned. A TextAttribute
            // whose Value is null also falls back to the name.
            return attribute?.Value ?? enumValue.ToString();
        }
        /// <summary>
        /// 获取枚举的multselect combobox的数据源
        /// </summary>
        public static List<ComboBoxItem> GetEnumcbItemList(this Enum enumValue, bool isContainEmpty = true)
        {
            List<ComboBoxItem> itemTypes = new List<ComboBoxItem>();
            var enumType = enumValue.GetType();

            //获取所有枚举字段
            itemTypes.AddRange(Enum.GetNames(enumType).Select(x => new ComboBoxItem(x, x)));
            // Unlike the other builders, the empty item is added only when the enum has two or
            // more names. A three-member enum yields four items with the empty one first, but a
            // one-member enum gets no empty entry.
            if (itemTypes.Count > 1 & isContainEmpty)
            {
                itemTypes.Insert(0, new ComboBoxItem(Constant.cbEmptyValue, Constant.cbEmptyText));
            }
            return itemTypes;
        }
        /// <summary>
        /// 获取枚举的multselect combobox的数据源
        /// </summary>
        public static List<ComboBoxItem> GetEnumValueNamecbItemList(this Enum enumValue, bool isContainEmpty = true)
        {
            List<ComboBoxItem> itemTypes = new List<ComboBoxItem>();
            if (isContainEmpty)
            {
                itemTypes.Add(new ComboBoxItem(Constant.cbEmptyValue, Constant.cbEmptyText));
            }
            //获取所有枚举字段
            FieldInfo[] enums = enumValue.GetType().GetFields(BindingFlags.Static | BindingFlags.Public);

            foreach (FieldInfo item in enums)
            {
                // Public static fields of an enum are its members, so the runtime value__ field is
                // not listed. Member Red = 2 gives the item ("2", "Red"). An underlying value
                // outside the int range makes Convert.ToInt32 throw OverflowException.
                itemTypes.Add(new ComboBoxItem(string.Empty + Convert.ToInt32(item.GetValue(null)).ToString(), item.Name));
            }
            return itemTypes;
        }
        /// <summary>
        /// 获取枚举的multselect combobox的数据源
        /// </summary>
        public static List<ComboBoxItem> GetEnumNameTextcbItemList(this Enum enumValue, bool isContainEmpty = true)
        {
            List<ComboBoxItem> itemTypes = new List<ComboBoxItem>();
            if (isContainEmpty)
            {
                itemTypes.Add(new ComboBoxItem(Constant.cbEmptyValue, Constant.cbEmptyText));
            }
            //获取所有枚举字段
            FieldInfo[] enums = enumValue.GetType().GetFields(BindingFlags.Static | BindingFlags.Public);

            foreach (FieldInfo item in enums)
            {
                var customAttribute = item.GetCustomAttribute(typeof(TextAttribute));
                // Members without a TextAttribute are skipped, so the list can be shorter than the
                // member count, or hold only the empty item.
                if (customAttribute != null)
                {
                    if (customAttribute is TextAttribute)
                    {
                        TextAttribute textAttribute = customAttribute as TextAttribute;
                        itemTypes.Add(new ComboBoxItem(item.Name, textAttribute.Value));
                    }
                }

            }
            return itemTypes;
        }

        /// <summary>
        /// Same filter as above, but value and text are both the attribute text, so two members
        /// with equal text give duplicate items.
        /// </summary>
        public static List<ComboBoxItem> GetEnumTextcbItemList(this Enum enumValue, bool isContainEmpty = true)
        {
            List<ComboBoxItem> itemTypes = new List<ComboBoxItem>();
            if (isContainEmpty)
            {
                itemTypes.Add(new ComboBoxItem(Constant.cbEmptyValue, Constant.cbEmptyText));
            }
            //获取所有枚举字段
            FieldInfo[] enums = enumValue.GetType().GetFields(BindingFlags.Static | BindingFlags.Public);

            foreach (FieldInfo item in enums)
            {
                var customAttribute = item.GetCustomAttribute(typeof(TextAttribute));
                if (customAttribute != null)
                {
                    if (customAttribute is TextAttribute)
                    {
                        TextAttribute textAttribute = customAttribute as TextAttribute;
                        // Two members with the same text give duplicate items.
                        itemTypes.Add(new ComboBoxItem(textAttribute.Value, textAttribute.Value));
                    }
                }

            }
            return itemTypes;
        }
    }
    /// <summary>
    /// 自定义属性text，用于枚举类型
    /// </summary>
    public class TextAttribute : Attribute
    {
        public TextAttribute(string value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Value can be reassigned after construction. The list builders copy it into items as is,
        /// including null.
        /// </summary>
        public string Value { get; set; }
    }
}
