/*
 * Bundles three plain lists, permissions, user preferences and interface elements, with no change
 * notification.
 */
using System.Collections.Generic;
using Domain.bo;

namespace Domain.dto
{
    public class PermissoesEPreferenciasDTO
    {
        public List<PermissaoPorFuncionalidadeBO> Permissoes { get; set; }

        public List<PreferenciaDeUsuarioBO> Preferencias { get; set; }

        public List<ElementoDeInterfaceBO> ElementosDeInterface { get; set; }
    }
}
