/*
 * A factory whose Cria method returns a new, default-constructed ParametroDeFolhaDePagamento on
 * each call.
 */
using  Domain.bo;

namespace Domain.factory
{
    public class ParametroFolhaDePagamentoFactory
    {
        public ParametroDeFolhaDePagamento Cria()
        {
            return new ParametroDeFolhaDePagamento();
        }
    }
}
