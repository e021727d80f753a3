/*
 * Reads and writes a user's agricultural-activity preferences, kept as three per-user key/value
 * entries: a start date, an end date and a flag for showing only dates with activities. Consulta
 * builds the DTO from the repository and fills in defaults for any entry that is absent. Salva
 * turns the DTO back into three preference objects through the factory and saves them in one call.
 * Both methods use the same three key strings, so a key changed in one method must be changed in
 * the other as well.
 */
using System;
using System.Collections.Generic;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.factory;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    public class PreferenciasDeAtividadesAgricolasManager
    {
        public PreferenciasDeAtividadesAgricolasDTO Consulta(int idUsuario)
        {
            var preference = new PreferenciasDeAtividadesAgricolasDTO();
            preference.Preferencia = new PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO();
            preference.Preferencia.IdUsuario = idUsuario;

            var initialDateConfig = new PreferenciaDeUsuarioRepository()
                .ConsultaPreferencia(idUsuario, "ATIVIDADES_AGRICOLAS_DATA_INICIAL");

            var finalDateConfig = new PreferenciaDeUsuarioRepository()
                .ConsultaPreferencia(idUsuario, "ATIVIDADES_AGRICOLAS_ DATA_FINAL");

            // With no stored start date the range begins today. With no stored end date it ends
            // ten days after the resolved start, whether that start was stored or defaulted: a
            // start of 1 March gives an end of 11 March.
            preference.Preferencia.DataInicial = initialDateConfig == null ? DateTime.Today : initialDateConfig.ValorDaVariavel.ToDateTime();
            preference.Preferencia.DataFinal = finalDateConfig == null ? preference.Preferencia.DataInicial.AddDays(10) : finalDateConfig.ValorDaVariavel.ToDateTime();

            var somenteDatasComAtivdadesConfig = new PreferenciaDeUsuarioRepository()
                .ConsultaPreferencia(idUsuario, "ATIVIDADES_AGRICOLAS_APENAS_DATAS_ACIONADAS");

            // The flag is true only when the stored text is exactly "1". A missing entry or any
            // other value reads as false, which matches the 1/0 that Salva writes.
            preference.Preferencia.SomenteDatasComAtividades = somenteDatasComAtivdadesConfig != null && somenteDatasComAtivdadesConfig.ValorDaVariavel == "1";

            return preference;
        }

        public PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO Salva(PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO preferenciaDto, out bool isSuccess, out string errorMessage)
        {
            isSuccess = true;
            errorMessage = string.Empty;

            PreferenciaDeUsuarioFactory factory = new PreferenciaDeUsuarioFactory();

            try
            {
                PreferenciaDeUsuarioBO dataIniciaBo = factory.Cria(preferenciaDto.IdUsuario,
                    "ATIVIDADES_AGRICOLAS_DATA_INICIAL",
                    preferenciaDto.DataInicial);

                PreferenciaDeUsuarioBO dataFinaBo = factory.Cria(preferenciaDto.IdUsuario,
                    "ATIVIDADES_AGRICOLAS_ DATA_FINAL",
                    preferenciaDto.DataFinal);

                PreferenciaDeUsuarioBO somenteDatasComAtividadesBo = factory.Cria(preferenciaDto.IdUsuario,
                    "ATIVIDADES_AGRICOLAS_APENAS_DATAS_ACIONADAS",
                    preferenciaDto.SomenteDatasComAtividades ? 1 : 0);

                var preferences = new List<PreferenciaDeUsuarioBO>() { dataIniciaBo, dataFinaBo, somenteDatasComAtividadesBo };

                new PreferenciaDeUsuarioRepository().SalvaPreferencias(preferences, preferenciaDto.IdUsuario);
            }
            catch (Exception ex)
            {
                // Any exception from building or saving the entries is reported through the out
                // parameters and not rethrown. The DTO is returned unchanged either way.
                isSuccess = false;
                errorMessage = ex.Message;
            }

            return preferenciaDto;
        }
    }
}
