/*
 * Builds a new EmpresaBO with defaults for a blank company form: active, natural-person nature,
 * placeholder activity and NFe municipality, empty services series and an empty address list.
 */
using Domain.bo;
using Domain.type;

namespace Domain.factory
{
    public class EmpresaFactory
    {
        public EmpresaBO Cria()
        {
            return new EmpresaBO
            {
                Ativa = true,
                Natureza = "FISICA",
                AtividadePrincipal = "NÃO INFORMADO",
                MunicipioNFe = "Não se aplica",
                SerieNFServicos = string.Empty,
                Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>()
            };
        }
    }
}
