/*
 * Thin pass-through to EventoDeFolhaDePagamentoDAO for payroll event records: each method builds a
 * new DAO instance per call and returns or forwards its result unchanged.
 */
using System.Collections.Generic;
using BusinessObjects.dao;
using Domain.dto;

namespace BusinessObjects.manager {
    public class EventoDeFolhaDePagamentoManager {
        public List<EventoDeFolhaDePagamentoDTO> Lista() {
            return new EventoDeFolhaDePagamentoDAO().Lista();
        }

        public EventoDeFolhaDePagamentoDTO Consulta(int id) {
            // A missing id gives back whatever the DAO returns, so callers should check for null.
            var evento = new EventoDeFolhaDePagamentoDAO().Consulta(id);
            return evento == null ? null : evento;
        }

        public void Salva(EventoDeFolhaDePagamentoDTO eventoDTO) {
            new EventoDeFolhaDePagamentoDAO().Salva(eventoDTO);
        }

        public void Exclui(int id) {
            new EventoDeFolhaDePagamentoDAO().Exclui(id);
        }
    }
}
