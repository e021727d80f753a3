using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class PermissaoPastaRepository
    {
        /// <summary>
        /// One row per user, by name: Selecionado marks the users who may access the folder (those
        /// rows carry the stored permission's Id and TimeStamp, the others Id 0), so the list can
        /// be edited and given back to SalvaPermissoes. Inactive users appear only when they hold
        /// a permission.
        /// </summary>
        public List<PermissaoPasta> ListaPermissoes(int idPasta)
        {
            var nomeDaPasta = Db.GetTable<PastaEntity>().Where(p => p.Id == idPasta).Select(p => p.Nome).FirstOrDefault();

            var query = from usuario in Db.GetTable<Usuario>()
                        join permissao in Db.GetTable<PermissaoPastaEntity>().Where(p => p.IdPasta == idPasta) on usuario.Id equals permissao.IdUsuario into permissoes
                        from permissao in permissoes.DefaultIfEmpty()
                        where usuario.Ativo || permissao != null
                        orderby usuario.Nome
                        select new PermissaoPasta
                        {
                            Id = permissao == null ? 0 : permissao.Id,
                            TimeStamp = permissao == null ? null : permissao.TimeStamp,
                            IdPasta = idPasta,
                            NomePasta = nomeDaPasta,
                            IdUsuario = usuario.Id,
                            NomeUsuario = usuario.Nome,
                            Selecionado = permissao != null
                        };

            return query.ToList();
        }
    }
}
