/*
 * Thin wrapper over ClassificacaoExtraContabilDAO for fetching by id, listing, saving and removing
 * extra-accounting classifications; each call creates a new DAO and adds no logic of its own.
 */
namespace BusinessObjects.manager {
    using System.Collections.Generic;
    using BusinessObjects.dao;
    using Domain.entity;

    public class ClassificacaoExtraContabilManager {

        public ClassificacaoExtraContabil Consulta (int id) {

            ClassificacaoExtraContabil classificacao = new ClassificacaoExtraContabilDAO ().Consulta (id);

            return classificacao;
        }

        public IEnumerable<ClassificacaoExtraContabil> Lista () {

            IEnumerable<ClassificacaoExtraContabil> classificacoes = new ClassificacaoExtraContabilDAO ().Lista ();

            return classificacoes;
        }

        public ClassificacaoExtraContabil Salva(ClassificacaoExtraContabil classificacaoExtraContabil){

            new ClassificacaoExtraContabilDAO().Salva(classificacaoExtraContabil);

            // Returns the same instance it was given, after the DAO has saved it.
            return classificacaoExtraContabil;
        }

        public void Exclui(ClassificacaoExtraContabil classificacaoExtraContabil){

            new ClassificacaoExtraContabilDAO().Remove(classificacaoExtraContabil);

        }
    }
}
