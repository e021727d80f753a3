/*
 * Maps a DORNEVO reading and its exceptions onto their entities. The reading overload copies the
 * date, the client id and the three counters. An exception can come either from a
 * LeituraJMKBO.Excecao or from an ExcecaoDORNEVOProxy, and both overloads fill the same six fields
 * in the same way.
 */
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class LeituraDORNEVOAdapter : AdapterBase
    {
        public void Adapta (LeituraJMKBO bo, LeituraDORNEVOEntity entity)
        {
            entity.DataEHora = bo.DataEHora;
            entity.Id = bo.Id;
            entity.IdCliente = bo.IdCliente;
            entity.NumeroDeOrdensDeServico = bo.NumeroDeOrdensDeServico;
            entity.NumeroDeOrcamentos = bo.NumeroDeOrcamentos;
            entity.NumeroDeTaxasDeManutencao = bo.NumeroDeTaxasDeManutencao;
        }

        public void Adapta (LeituraJMKBO.Excecao bo, ExcecaoDORNEVOEntity entity)
        {
            entity.Descricao = bo.Descricao;
            entity.Id = bo.Id;
            // IdLeitura, which ties the exception to its reading, is copied from the source object
            // and not taken from a reading entity.
            entity.IdLeitura = bo.IdLeitura;
            entity.Numero = bo.Numero;
            entity.Objeto = bo.Objeto;
            entity.IdObjeto = bo.IdObjeto;
        }

        public void Adapta (ExcecaoDORNEVOProxy proxy, ExcecaoDORNEVOEntity entity)
        {
            entity.Descricao = proxy.Descricao;
            entity.Id = proxy.Id;
            entity.IdLeitura = proxy.IdLeitura;
            entity.Numero = proxy.Numero;
            entity.Objeto = proxy.Objeto;
            entity.IdObjeto = proxy.IdObjeto;
        }
    }
}
