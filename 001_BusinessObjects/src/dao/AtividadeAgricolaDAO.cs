/*
 * Gives AtividadeAgricola the static save, delete and lookup methods of GenericDAO.
 */
using Domain.entity;

namespace BusinessObjects.dao {
    public class AtividadeAgricolaDAO : GenericDAO<AtividadeAgricola> {
    }
}
