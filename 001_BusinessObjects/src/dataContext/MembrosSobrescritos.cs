using System;
using System.Collections;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;

namespace BusinessObjects.dataContext
{
    /// <summary>
    /// The C# compiler that builds this program (Roslyn) writes a member of an expression tree as
    /// the declaration the member overrides (BasicEntity.Id for an entity's mapped Id), where the
    /// compiler the code was written for wrote the override itself. The attribute mapping knows
    /// only the override, so a query like Where(e => e.Id == id) fails with "Class member
    /// BasicEntity.Id is unmapped". Each mapped type here also answers for the declarations its
    /// mapped members override.
    /// </summary>
    internal static class MembrosSobrescritos
    {
        private const BindingFlags Instancia = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Mapeia(MetaModel modelo, Assembly assembly)
        {
            Type tipoDaPosicao = typeof(MetaModel).Assembly.GetType("System.Data.Linq.SqlClient.MetaPosition");

            foreach (Type tipo in assembly.GetTypes().Where(t => t.IsDefined(typeof(TableAttribute), false)))
            {
                foreach (MetaType metaType in modelo.GetMetaType(tipo).InheritanceTypes)
                {
                    FieldInfo campo = null;
                    for (Type t = metaType.GetType(); campo == null && t != null; t = t.BaseType)
                        campo = t.GetField("dataMemberMap", Instancia);
                    var mapa = campo == null ? null : campo.GetValue(metaType) as IDictionary;
                    if (mapa == null)
                        continue;

                    foreach (MetaDataMember membro in metaType.DataMembers.ToList())
                    {
                        var propriedade = membro.Member as PropertyInfo;
                        MethodInfo leitura = propriedade == null ? null : propriedade.GetGetMethod(true);
                        if (leitura == null || leitura.GetBaseDefinition().DeclaringType == leitura.DeclaringType)
                            continue;

                        for (Type baseType = propriedade.DeclaringType.BaseType; baseType != null; baseType = baseType.BaseType)
                        {
                            PropertyInfo sobrescrita = baseType.GetProperty(propriedade.Name, Instancia | BindingFlags.DeclaredOnly);
                            if (sobrescrita == null)
                                continue;
                            object posicao = Activator.CreateInstance(tipoDaPosicao, Instancia, null, new object[] { sobrescrita }, null);
                            if (!mapa.Contains(posicao))
                                mapa.Add(posicao, membro);
                        }
                    }
                }
            }
        }
    }
}
