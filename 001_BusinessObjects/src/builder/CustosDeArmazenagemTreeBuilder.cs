/*
 * Part of a storage-cost tree builder whose Criar method walks the given orders grouped by their
 * IdLocal value.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using RENRAVO.Infra;

namespace BusinessObjects.builder
{
    public partial class CustosDeArmazenagemTreeBuilder : BuilderBase
    {
        public void Criar(List<la<int, int, string>> ordens)
        {
            foreach (var entradasOuSaidas in ordens.GroupBy(i => i.IdLocal))
            {
            }
        }
    }
}
