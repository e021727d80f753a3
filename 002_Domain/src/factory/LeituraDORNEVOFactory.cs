/*
 * Builds LeituraJMKBO readings and their nested exception entries from the values passed in. A
 * reading is stamped with the local current time and starts with no exceptions, so callers add
 * entries made by CriaExcecao.
 */
using System;
using System.Collections.Generic;
using Domain.bo;

namespace Domain.factory
{
    public class LeituraDORNEVOFactory
    {
        public LeituraJMKBO CriaLeitura(int idCliente, ClienteFornecedorBO cliente)
        {
            return new LeituraJMKBO
            {
                DataEHora = DateTime.Now,
                IdCliente = idCliente,
                Excecoes = new List<LeituraJMKBO.Excecao>(),
                Cliente = cliente
            };
        }

        public LeituraJMKBO.Excecao CriaExcecao(int numero, string objeto, int idObjeto, int? numeroDaOS, int? numeroDoOrcamento, string descricao)
        {
            return new LeituraJMKBO.Excecao
            {
                Descricao = descricao,
                Numero = numero,
                Objeto = objeto,
                IdObjeto = idObjeto,
                NumeroDaOS = numeroDaOS,
                NumeroDoOrcamento = numeroDoOrcamento
            };
        }
    }
}
