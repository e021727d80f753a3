using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.vo;

namespace BusinessObjects.repository
{
    public partial class ArquivoRepository
    {
        /// <summary>
        /// The file with its content; null when no file has this id.
        /// </summary>
        public Domain.bo.Arquivo ConsultaArquivo(int idArquivo)
        {
            var arquivo = QueryArquivosBO.Where(a => a.Id == idArquivo).FirstOrDefault();

            if (arquivo != null)
                arquivo.Dados = Db.GetTable<ArquivoEntity>().Where(a => a.Id == idArquivo).Select(a => a.Dados).FirstOrDefault();

            return arquivo;
        }

        /// <summary>
        /// The files attached to a record (origin and id), newest first, with the document types
        /// and users they refer to.
        /// </summary>
        public DocumentosVinculadosDTO ConsultaDocumentosVinculados(string origem, int idOrigem)
        {
            var arquivos = QueryArquivosBO
                .Where(a => a.Origem == origem && a.IdOrigem == idOrigem)
                .OrderByDescending(a => a.ArquivadoEm)
                .ToList();

            return new DocumentosVinculadosDTO
            {
                Itens = arquivos.Select(a => new DocumentosVinculadosDTO.Item
                {
                    Id = a.Id,
                    Nome = a.Nome,
                    IdTipo = a.IdTipoDeDocumento,
                    Tamanho = a.Tamanho,
                    IdUsuario = a.IdUsuario,
                    ArquivadoEm = a.ArquivadoEm,
                    Extensao = a.Extensao,
                    NomeDoTipo = a.NomeTipoDeDocumento,
                    NomeDoUsuario = a.NomeUsuario
                }).ToList(),
                Tipos = arquivos.GroupBy(a => a.IdTipoDeDocumento).ToDictionary(g => g.Key, g => new TipoDeDocumentoVO(g.Key, g.First().NomeTipoDeDocumento)),
                Usuarios = arquivos.GroupBy(a => a.IdUsuario).ToDictionary(g => g.Key, g => new UsuarioVO(g.Key, g.First().NomeUsuario))
            };
        }
        /// <summary>
        /// The files of the folder, with no filter on extension or type.
        /// </summary>
        public List<Domain.bo.Arquivo> ListaArquivos(int idPasta)
        {
            return ListaArquivos(idPasta, null, null);
        }

        /// <summary>
        /// The files with their content.
        /// </summary>
        public List<Domain.bo.Arquivo> ListaArquivos(IEnumerable<int> idsArquivos)
        {
            var ids = idsArquivos.ToList();
            var arquivos = QueryArquivosBO.Where(a => ids.Contains(a.Id)).ToList();
            var dados = Db.GetTable<ArquivoEntity>().Where(a => ids.Contains(a.Id)).Select(a => new { a.Id, a.Dados }).ToDictionary(a => a.Id, a => a.Dados);

            foreach (var arquivo in arquivos)
                arquivo.Dados = dados[arquivo.Id];

            return arquivos;
        }
    }
}
