using System;
using System.Reflection;

namespace Domain.enumeration
{
    /// <summary>
    /// Esta classe foi criada com o intiuito de facilitar retirar a descricao de um enumerator
    /// </summary>
    public class DescriptionEnum : Attribute
    {
        private string value;

        public DescriptionEnum(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Este metodo retorna a string do enum passado, passando-se o enumerador
        /// </summary>
        /// <param name="value">recebe um enumerador</param>
        /// <returns>retorna s string do enumerador</returns>
        public static string GetDescription(Enum value)
        {
            // A value with no matching named field, such as an undefined or combined flags value,
            // makes GetField return null. The next line would then throw.
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionEnum[] arrDesc = (DescriptionEnum[])field.GetCustomAttributes(typeof(DescriptionEnum), false);

            return arrDesc.Length > 0 ? arrDesc[0].Value : value.ToString();
        }
    }

}
