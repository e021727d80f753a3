/*
 * Builds an obrigação ready for editing, together with one client link row per client. Links
 * already stored are loaded and marked selected. Each active client that has no link gets a new
 * row marked State.New, with its CNPJ or CPF formatted. The whole list is then sorted by client
 * name. Saving writes the obrigação first and then its links under its id.
 */
using BusinessObjects.dao;
using Domain.entity;
using System;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using BusinessObjects.repository;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    public class ObrigacaoManager
    {
        public Obrigacao Consulta(int idObrigacao)
        {
            var obrigacao = new ObrigacaoDAO().Consulta(idObrigacao);
            if (obrigacao == null) {
                throw new Exception("O cadastro da obrigação não foi encontrado!");
            }

            var clienteObrigacoes = new ClienteObrigacaoDAO().Lista(idObrigacao);
            obrigacao.ClienteObrigacoes = new BindingList<ClienteObrigacao>(clienteObrigacoes);
            // Every link already stored is marked selected. Stored links to inactive clients stay
            // in the list, because the loop below only adds rows.
            foreach (var vinculo in obrigacao.ClienteObrigacoes) { vinculo.Selecionado = true; }

            var clientesAtivos = new ClienteFornecedorRepository()
                                      .ListaClientes()
                                      .Where(c => c.Ativo)
                                      .OrderBy(c => c.Nome)
                                      .ToList();

            foreach (var cliente in clientesAtivos)
            {
                var clienteObrigacao = obrigacao.ClienteObrigacoes.FirstOrDefault(co => co.IdCliente == cliente.Id);
                if (clienteObrigacao != null) {
                    clienteObrigacao.Selecionado = true;
                }
                else {
                    // A legal entity (Juridica) shows its CNPJ with the 14-digit mask. Anyone else
                    // shows a CPF with the 11-digit mask.
                    var cnpjCpf = cliente.Juridica ?
                                    cliente.Cnpj.Formatted("##.###.###/####-##") :
                                    cliente.Cpf.Formatted("###.###.###-##");
                    // The new row's Selecionado is left at its default. The row is only marked
                    // State.New, so each active client appears once, whether or not it is linked.
                    obrigacao.ClienteObrigacoes.Add(new ClienteObrigacao {
                                                        IdCliente = cliente.Id,
                                                        NomeDoCliente = cliente.Nome,
                                                        CnpjCpfDoCliente = cnpjCpf,
                                                        Email = cliente.Email,
                                                        State = Domain.type.State.New
                                                    });
                }
            }

            // The list is sorted again after the new rows are added, so stored and new rows mix in
            // alphabetical order by client name.
            obrigacao.ClienteObrigacoes = new BindingList<ClienteObrigacao>(obrigacao.ClienteObrigacoes
                                                                                     .OrderBy(c => c.NomeDoCliente)
                                                                                     .ToList());
            return obrigacao;
        }

        public Obrigacao SalvaObrigacoes(Obrigacao obrigacao)
        {
            new ObrigacaoDAO().Salva(obrigacao);
            new ClienteObrigacaoDAO().Salva(obrigacao.ClienteObrigacoes, obrigacao.Id);
            return obrigacao;
        }

    }
}
