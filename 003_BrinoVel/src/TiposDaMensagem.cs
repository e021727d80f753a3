using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BrinoVel
{
    /// <summary>Deixa o BinaryFormatter do pipe "Boletos" criar só os tipos que as mensagens trocam: os do BrinoVel e do Domain,
    /// exceções, tipos simples, e listas e vetores deles. Qualquer outro tipo recusa a mensagem.</summary>
    public class TiposDaMensagem : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type tipo = Type.GetType(typeName + ", " + assemblyName);
            if (tipo == null || !Permitido(tipo))
                throw new SerializationException("Tipo não permitido na mensagem: " + typeName);
            return tipo;
        }

        private static bool Permitido(Type tipo)
        {
            if (tipo.IsArray)
                return Permitido(tipo.GetElementType());
            if (tipo.IsGenericType)
                return (tipo.GetGenericTypeDefinition() == typeof(List<>) || tipo.GetGenericTypeDefinition() == typeof(Nullable<>))
                       && tipo.GetGenericArguments().All(Permitido);
            return tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime)
                   || tipo.Assembly == typeof(Mensagem).Assembly || tipo.Assembly == typeof(Domain.bo.BoletoBancario).Assembly
                   || typeof(Exception).IsAssignableFrom(tipo) || tipo.FullName.StartsWith("System.Collections.ListDictionaryInternal");
        }
    }
}
