/*
 * Creates an Arquivo for the given IdPasta, user and IdTipoDeDocumento, and stamps ArquivadoEm
 * with the local clock at creation. All other members keep their defaults.
 */
using System;
using Domain.bo;

namespace Domain.factory
{
    public class ArquivoFactory
    {
        public Arquivo Cria(int idPasta, int idUsuario, string nomeDoUsuario, int idTipoDeDocumento)
        {
            return new Arquivo
                       {
                           IdPasta = idPasta,
                           IdUsuario = idUsuario,
                           NomeUsuario = nomeDoUsuario,
                           ArquivadoEm = DateTime.Now,
                           IdTipoDeDocumento = idTipoDeDocumento
                       };
        }
    }
}
