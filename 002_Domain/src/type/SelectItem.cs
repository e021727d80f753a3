/*
 * Describes one selectable entry made of a value kept as a string, a description and a checked
 * flag. Integer values are stored through their string form, and FromEnum builds an entry from an
 * enum member.
 */
using System;
using Domain.enumeration;
using RENRAVO.Infra.TypeExtension;

namespace Domain.type
{
    public class SelectItem
    {
        public SelectItem()
        {}
		
        public SelectItem(int value, string description)
        {
            this.value = value.ToString();
            this.description = description;
        }

        public SelectItem(string value, string description)
        {
            this.value = value;
            this.description = description;
        }

        private string value;
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Reads the stored string back through MyInteger.FromString; writing 42 stores "42".
        /// </summary>
        public int ValueAsInt
        {
            get { return MyInteger.FromString(value); }
            set { this.value = Convert.ToString(value); }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private bool itemChecked;
        public bool ItemChecked
        {
            get { return itemChecked; }
            set { itemChecked = value; }
        }

        /// <summary>
        /// Returns null for null or for any argument that is not an enum; otherwise unboxes to int,
        /// so the enum's underlying type must be int, and takes the description from
        /// DescriptionEnum.GetDescription.
        /// </summary>
        public static SelectItem FromEnum(object enumValue)
        {
            if (!(enumValue is Enum)) return null;
            return new SelectItem
            {
                value = ((int)enumValue).ToString(),
                description = DescriptionEnum.GetDescription((Enum)enumValue)
            };
        }
    }
}
