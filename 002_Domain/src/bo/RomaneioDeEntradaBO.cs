using System;
using System.Collections.Generic;
using System.Data.Linq;
using Domain.negocios;
using Domain.factory;

namespace Domain.bo
{
    /// <summary>
    /// Romaneio de entrada de itens de estoque.
    /// </summary>
    public class RomaneioDeEntradaBO : BasicBO
    {
        #region [ PROPRIEDADES ]

        /// <summary>
        /// Identificacao do romaneio no banco de dados.
        /// </summary>
        public override int Id
        {
            get { return base.Id; }
        }

        /// <summary>
        /// Data em que a mercadoria que originou o romaneio foi recebida.
        /// Data do registro do romaneio.
        /// </summary>
        public System.DateTime DataDaEntrada
        {
            get { return dataDaEntrada; }
            set
            {
                // Setting an unchanged value returns early, so no change notification is raised
                // for it.
                if (dataDaEntrada.Equals(value)) return;

                dataDaEntrada = value;
                OnPropertyChanged("DataDaEntrada");
            }
        }
        System.DateTime dataDaEntrada;

        /// <summary>
        /// Hora em que a mercadoria que originou o romaneio foi recebida.
        /// Hora do registro do romaneio.
        /// </summary>
        public System.DateTime HoraDaEntrada
        {
            get { return horaDaEntrada; }
            set
            {
                if (horaDaEntrada.Equals(value)) return;

                horaDaEntrada = value;
                OnPropertyChanged("HoraDaEntrada");
            }
        }
        System.DateTime horaDaEntrada;

        /// <summary>
        /// Local de armazenagem da mercadoria.
        /// </summary>
        public int IdLocalDeArmazenagem
        {
            get { return idLocalDeArmazenagem; }
            set
            {
                if (idLocalDeArmazenagem == value) return;

                idLocalDeArmazenagem = value;
                localDeArmazenagem = null;
                // The derived property is notified as well, so bindings on LocalDeArmazenagem
                // refresh whenever the id changes.
                OnPropertyChanged("LocalDeArmazenagem");
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }
        int idLocalDeArmazenagem;

        LocalDeArmazenagemBO localDeArmazenagem;
        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                // The value is cached after the first successful lookup and is reset whenever
                // IdLocalDeArmazenagem changes.
                if (localDeArmazenagem != null)
                    return localDeArmazenagem;

                try
                {
                    localDeArmazenagem = ((GestaoAgricolaRepositorio)repositorio).LocaisDeArmazenagem.ConsultaLocal(IdLocalDeArmazenagem);
                    return localDeArmazenagem;
                }
                catch (Exception)
                {
                    // Any lookup failure, including a cast of the repository to
                    // GestaoAgricolaRepositorio that fails, is replaced by this generic message,
                    // and the original exception is discarded.
                    throw new Exception("Local de armazenagem não encontrado!");
                }
            }
        }

        /// <summary>
        /// Número de identificação no portal de pesagem.
        /// </summary>
        public System.Nullable<int> IdPesagem
        {
            get { return idPesagem; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing an already empty id
                // raises no notification.
                if (System.Nullable.Equals(idPesagem, value)) return;

                idPesagem = value;
                OnPropertyChanged("IdPesagem");
            }
        }
        System.Nullable<int> idPesagem;

        /// <summary>
        /// Placa do cavalo/carroceria que transportou a mercadoria.
        /// </summary>
        public string PlacaDoVeiculo1
        {
            get { return placaDoVeiculo1; }
            set
            {
                // The comparison is ordinal, so a plate that differs only in letter case counts as
                // a change.
                if (string.Equals(placaDoVeiculo1, value, StringComparison.Ordinal)) return;

                placaDoVeiculo1 = value;
                OnPropertyChanged("PlacaDoVeiculo1");
            }
        }
        string placaDoVeiculo1;

        /// <summary>
        /// Placa da carroceria/reboque que transportou a mercadoria.
        /// </summary>
        public string PlacaDoVeiculo2
        {
            get { return placaDoVeiculo2; }
            set
            {
                if (string.Equals(placaDoVeiculo2, value, StringComparison.Ordinal)) return;

                placaDoVeiculo2 = value;
                OnPropertyChanged("PlacaDoVeiculo2");
            }
        }
        string placaDoVeiculo2;

        /// <summary>
        /// Nome do motorista que transportou a mercadoria.
        /// </summary>
        public string NomeDoMotorista
        {
            get { return nomeDoMotorista; }
            set
            {
                if (string.Equals(nomeDoMotorista, value, StringComparison.Ordinal)) return;

                nomeDoMotorista = value;
                OnPropertyChanged("NomeDoMotorista");
            }
        }
        string nomeDoMotorista;

        /// <summary>
        /// Item de estoque associado ao romaneio (grão, semente, etc).
        /// </summary>
        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value) return;

                idItemDeEstoque = value;
                itemDeEstoque = null;
                // Bindings on the derived ItemDeEstoque are notified whenever the id changes.
                OnPropertyChanged("ItemDeEstoque");
                OnPropertyChanged("IdItemDeEstoque");
            }
        }
        int idItemDeEstoque;

        ItemDeEstoqueBO itemDeEstoque;
        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                // Like the other lazy lookups, this cache is cleared when IdItemDeEstoque
                // changes.
                if (itemDeEstoque != null)
                    return itemDeEstoque;

                try
                {
                    itemDeEstoque = ((GestaoAgricolaRepositorio)repositorio).ItensDeEstoque.ConsultaItem(IdItemDeEstoque);
                    // The item's group is loaded together with it, so code that reads
                    // ItemDeEstoque.Grupo does not need a separate lookup.
                    itemDeEstoque.Grupo = ((GestaoAgricolaRepositorio)repositorio).GruposDeEstoque.ConsultaGrupo(itemDeEstoque.IdGrupo);
                    return itemDeEstoque;
                }
                catch (Exception)
                {
                    // A failure while loading either the item or its group is reported with this
                    // same message.
                    throw new Exception("Item de estoque não encontrado!");
                }
            }
        }

        /// <summary>
        /// Id do usuário que registrou o romaneio.
        /// </summary>
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value) return;

                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }
        int idUsuario;

        /// <summary>
        /// Ano agrícola em que a mercadoria foi colhida.
        /// </summary>
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) return;

                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
        int idAnoAgricola;

        /// <summary>
        /// Período em que a mercadoria foi colhida (período de plantio).
        /// </summary>
        public string Safra
        {
            get { return safra; }
            set
            {
                if (string.Equals(safra, value, StringComparison.Ordinal)) return;

                safra = value;
                OnPropertyChanged("Safra");
            }
        }
        string safra;

        /// <summary>
        /// Anotado pelo usuário, tipo de origem da mercadoria.
        /// Pode ser usado para definir se a mercadoria será remunerada ao
        /// produtor (Pode ser LAVOURA, PRESTAÇÃO DE CONTAS, VENDA).
        /// </summary>
        public string TipoDeOrigem
        {
            get { return tipoDeOrigem; }
            set
            {
                if (string.Equals(tipoDeOrigem, value, StringComparison.Ordinal)) return;

                tipoDeOrigem = value;
                OnPropertyChanged("TipoDeOrigem");
            }
        }
        string tipoDeOrigem;

        LavouraBO lavoura;
        /// <summary>
        /// Lavoura em que a mercadoria foi colhida.
        /// </summary>
        public LavouraBO Lavoura
        {
            get
            {
                if (lavoura != null)
                    return lavoura;

                try
                {
                    // A null IdLavoura yields null without querying. Since null is never cached,
                    // the check runs again on every read.
                    lavoura = !IdLavoura.HasValue ? null : ((GestaoAgricolaRepositorio)repositorio).Lavouras.ConsultaLavoura(IdLavoura.Value);
                    if (lavoura != null)
                        lavoura.Repositorio = repositorio;
                    return lavoura;
                }
                catch (Exception)
                {
                    throw new Exception("Lavoura não encontrada!");
                }
            }
        }

        /// <summary>
        /// Lavoura em que a mercadoria foi colhida.
        /// </summary>
        public System.Nullable<int> IdLavoura
        {
            get { return idLavoura; }
            set
            {
                if (System.Nullable.Equals(idLavoura, value)) return;

                idLavoura = value;
                lavoura = null;
                // Bindings on the derived Lavoura are notified together with the id.
                OnPropertyChanged("Lavoura");
                OnPropertyChanged("IdLavoura");
            }
        }
        System.Nullable<int> idLavoura;

        /// <summary>
        /// Id da fazenda em que a mercadoria foi colhida.
        /// </summary>
        public System.Nullable<int> IdFazenda
        {
            get { return idFazenda; }
            set
            {
                if (System.Nullable.Equals(idFazenda, value)) return;

                idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }
        System.Nullable<int> idFazenda;

        /// <summary>
        /// Id do produtor associado á mercadoria.
        /// </summary>
        public System.Nullable<int> IdProdutor
        {
            get { return idProdutor; }
            set
            {
                if (System.Nullable.Equals(idProdutor, value)) return;

                idProdutor = value;
                OnPropertyChanged("IdProdutor");
            }
        }
        System.Nullable<int> idProdutor;

        /// <summary>
        /// Número de origem da mercadoria.
        /// Número do romaneio original, caso a mercadoria tenha vindo de outro local.
        /// </summary>
        public System.Nullable<int> NumeroRomaneioOrigem
        {
            get { return numeroRomaneioOrigem; }
            set
            {
                if (System.Nullable.Equals(numeroRomaneioOrigem, value)) return;

                numeroRomaneioOrigem = value;
                OnPropertyChanged("NumeroRomaneioOrigem");
            }
        }
        System.Nullable<int> numeroRomaneioOrigem;

        /// <summary>
        /// Número de origem da mercadoria.
        /// Número da nota fiscal original, caso a mercadoria tenha vindo de outro local.
        /// </summary>
        public string NumeroNotaFiscalOrigem
        {
            get { return numeroNotaFiscalOrigem; }
            set
            {
                if (string.Equals(numeroNotaFiscalOrigem, value, StringComparison.Ordinal)) return;

                numeroNotaFiscalOrigem = value;
                OnPropertyChanged("NumeroNotaFiscalOrigem");
            }
        }
        string numeroNotaFiscalOrigem;

        /// <summary>
        /// Tabela de classificação de grãos que definirá os descontos e o preço final do romaneio.
        /// </summary>
        public System.Nullable<int> IdTabelaDeClassificacao
        {
            get { return idTabelaDeClassificacao; }
            set
            {
                if (System.Nullable.Equals(idTabelaDeClassificacao, value)) return;

                idTabelaDeClassificacao = value;
                OnPropertyChanged("IdTabelaDeClassificacao");
            }
        }
        System.Nullable<int> idTabelaDeClassificacao;


        /// <summary>
        /// Peso Bruto em quilogramas.
        /// </summary>
        public int PesoBruto
        {
            get { return pesoBruto; }
            set
            {
                if (pesoBruto == value) return;

                pesoBruto = value;
                OnPropertyChanged("PesoBruto");
            }
        }
        int pesoBruto;

        /// <summary>
        /// Tara em quilogramas.
        /// </summary>
        public int Tara
        {
            get { return tara; }
            set
            {
                if (tara == value) return;

                tara = value;
                OnPropertyChanged("Tara");
            }
        }
        int tara;

        /// <summary>
        /// Peso líquido (entrada) em quilogramas.
        /// </summary>
        public int PesoLiquido
        {
            get { return pesoLiquido; }
            set
            {
                if (pesoLiquido == value) return;

                pesoLiquido = value;
                OnPropertyChanged("PesoLiquido");
            }
        }
        int pesoLiquido;

        /// <summary>
        /// Peso em quilogramas descontado (sempre negativo)
        /// </summary>
        public int PesoDesconto
        {
            get { return pesoDesconto; }
            set
            {
                if (pesoDesconto == value) return;

                pesoDesconto = value;
                OnPropertyChanged("PesoDesconto");
            }
        }
        int pesoDesconto;

        /// <summary>
        /// Peso limpo e seco em quilogramas
        /// </summary>
        public int PesoLimpoESeco
        {
            get { return pesoLimpoESeco; }
            set
            {
                if (pesoLimpoESeco == value) return;

                pesoLimpoESeco = value;
                OnPropertyChanged("PesoLimpoESeco");
            }
        }
        int pesoLimpoESeco;

        /// <summary>
        /// Observações adicionais definidas pelo usuário.
        /// </summary>
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;

                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }
        string observacoes;

        /// <summary>
        /// Preço final da mercadoria em reais.
        /// </summary>
        public decimal ValorUnitario
        {
            get { return valorUnitario; }
            set
            {
                if (valorUnitario.Equals(value)) return;

                valorUnitario = value;
                OnPropertyChanged("ValorUnitario");
            }
        }
        decimal valorUnitario;

        /// <summary>
        /// Id da transportadora que transportou a carga entregue 
        /// da mercadoria.
        /// </summary>
        public System.Nullable<int> IdTransportadora
        {
            get { return idTransportadora; }
            set
            {
                if (System.Nullable.Equals(idTransportadora, value)) return;

                idTransportadora = value;
                transportadora = null;
                // Bindings on the derived Transportadora are notified together with the id.
                OnPropertyChanged("Transportadora");
                OnPropertyChanged("IdTransportadora");
            }
        }
        System.Nullable<int> idTransportadora;

        ClienteFornecedorBO transportadora;
        /// <summary>
        /// Transportadora que transportou a carga entregue da mercadoria.
        /// </summary>
        public ClienteFornecedorBO Transportadora
        {
            get
            {
                if (transportadora != null)
                    return transportadora;

                // Without a carrier id there is nothing to look up, and null is returned. Because
                // nothing is cached in that case, setting an id later still triggers the lookup.
                if (IdTransportadora == null) return null;

                try
                {
                    transportadora = ((GestaoAgricolaRepositorio)repositorio).ClientesFornecedores.ConsultaClienteFornecedor(IdTransportadora.Value);
                    return transportadora;
                }
                catch (Exception)
                {
                    throw new Exception("Transportadora não encontrada!");
                }
            }
        }

        /// <summary>
        /// Número do Conhecimento de Transporte Eletrônico
        /// </summary>
        public string NumeroDoConhecimento
        {
            get { return numeroDoConhecimento; }
            set
            {
                if (string.Equals(numeroDoConhecimento, value, StringComparison.Ordinal)) return;

                numeroDoConhecimento = value;
                OnPropertyChanged("NumeroDoConhecimento");
            }
        }
        string numeroDoConhecimento;

        /// <summary>
        /// Peso, em quilogramas, usado para a base de cálculo do valor do frete
        /// </summary>
        public int PesoBaseFrete
        {
            get { return pesoBaseFrete; }
            set
            {
                if (pesoBaseFrete == value) return;

                pesoBaseFrete = value;
                OnPropertyChanged("PesoBaseFrete");
            }
        }
        int pesoBaseFrete;

        /// <summary>
        /// Valor em reais do frete por tonelada.
        /// </summary>
        public decimal FretePorTonelada
        {
            get { return fretePorTonelada; }
            set
            {
                if (fretePorTonelada.Equals(value)) return;

                fretePorTonelada = value;
                OnPropertyChanged("FretePorTonelada");
            }
        }
        decimal fretePorTonelada;

        /// <summary>
        /// Valor bruto do frete em reais
        /// = PesoBaseFrete / 1000 x FretePorTonelada
        /// </summary>
        public decimal ValorBrutoFrete
        {
            get { return valorBrutoFrete; }
            set
            {
                if (valorBrutoFrete.Equals(value)) return;

                valorBrutoFrete = value;
                OnPropertyChanged("ValorBrutoFrete");
            }
        }
        decimal valorBrutoFrete;

        /// <summary>
        /// Peso, em quilogramas, usado para a base de cálculo do desconto do frete
        /// </summary>
        public int PesoBaseDescontoFrete
        {
            get { return pesoBaseDescontoFrete; }
            set
            {
                if (pesoBaseDescontoFrete == value) return;

                pesoBaseDescontoFrete = value;
                OnPropertyChanged("PesoBaseDescontoFrete");
            }
        }
        int pesoBaseDescontoFrete;

        /// <summary>
        /// Preço de referência em reais por saca de sessenta quilogramas de umidade corrigida
        /// para o desconto do frete
        /// </summary>
        public decimal PrecoReferenciaDescontoFrete
        {
            get { return precoReferenciaDescontoFrete; }
            set
            {
                if (precoReferenciaDescontoFrete.Equals(value)) return;

                precoReferenciaDescontoFrete = value;
                OnPropertyChanged("PrecoReferenciaDescontoFrete");
            }
        }
        decimal precoReferenciaDescontoFrete;

        /// <summary>
        /// Valor do desconto em reais do frete
        /// = descontos por umidade   x   desconto por impureza   x   desconto por kit bio   x   etc...
        /// </summary>
        public decimal ValorDescontoFrete
        {
            get { return valorDescontoFrete; }
            set
            {
                if (valorDescontoFrete.Equals(value)) return;

                valorDescontoFrete = value;
                OnPropertyChanged("ValorDescontoFrete");
            }
        }
        decimal valorDescontoFrete;

        /// <summary>
        /// Valor líquido em reais devido ao transportador
        /// = ValorBrutoFrete - ValorDescontoFrete
        /// </summary>
        public decimal ValorLiquidoFrete
        {
            get { return valorLiquidoFrete; }
            set
            {
                if (valorLiquidoFrete.Equals(value)) return;

                valorLiquidoFrete = value;
                OnPropertyChanged("ValorLiquidoFrete");
            }
        }
        decimal valorLiquidoFrete;

        /// <summary>
        /// Data da provisão do frete
        /// </summary>
        public System.Nullable<System.DateTime> DataFechamentoFrete
        {
            get { return dataFechamentoFrete; }
            set
            {
                if (System.Nullable.Equals(dataFechamentoFrete, value)) return;

                dataFechamentoFrete = value;
                OnPropertyChanged("DataFechamentoFrete");
            }
        }
        System.Nullable<System.DateTime> dataFechamentoFrete;

        /// <summary>
        /// Id do plano de contas onde será lançado o débito de frete na contabilidade
        /// </summary>
        public System.Nullable<int> IdContaDebitoFrete
        {
            get { return idContaDebitoFrete; }
            set
            {
                if (System.Nullable.Equals(idContaDebitoFrete, value)) return;

                idContaDebitoFrete = value;
                OnPropertyChanged("IdContaDebitoFrete");
            }
        }
        System.Nullable<int> idContaDebitoFrete;

        /// <summary>
        /// Id do centro de custo onde será contabilizado o valor do frete
        /// </summary>
        public System.Nullable<int> IdCentroDeCustoFrete
        {
            get { return idCentroDeCustoFrete; }
            set
            {
                if (System.Nullable.Equals(idCentroDeCustoFrete, value)) return;

                idCentroDeCustoFrete = value;
                centroDeCustoDoFrete = null;
                // Bindings on the derived CentroDeCustoDoFrete are notified together with the id.
                OnPropertyChanged("CentroDeCustoDoFrete");
                OnPropertyChanged("IdCentroDeCustoFrete");
            }
        }
        System.Nullable<int> idCentroDeCustoFrete;

        CentroDeCustoBO centroDeCustoDoFrete;
        public CentroDeCustoBO CentroDeCustoDoFrete
        {
            get
            {
                if (centroDeCustoDoFrete != null)
                    return centroDeCustoDoFrete;

                // Without a cost centre id this returns null without querying, and nothing is
                // cached.
                if (IdCentroDeCustoFrete == null) return null;

                try
                {
                    centroDeCustoDoFrete = ((GestaoAgricolaRepositorio)repositorio).CentrosDeCustos.ConsultaCentro(IdCentroDeCustoFrete.Value);
                    return centroDeCustoDoFrete;
                }
                catch (Exception)
                {
                    throw new Exception("Centro de custos do frete não encontrado!");
                }
            }
        }

        #region [ PROPRIEDADES ] SOJA INTACTA E DETERMINAÇÃO DE UMIDADE

        /// <summary>
        /// Id da determinação umidade utilizada para o cálculo de umidade e impureza do romaneio 
        /// </summary>
        public System.Nullable<int> IdDeterminacaoDeUmidade
        {
            // The backing field is called idUmidadeEImpureza, but it holds this property's value,
            // and the notification uses the property name.
            get { return idUmidadeEImpureza; }
            set
            {
                if (System.Nullable.Equals(idUmidadeEImpureza, value)) return;

                idUmidadeEImpureza = value;
                OnPropertyChanged("IdDeterminacaoDeUmidade");
            }
        }
        System.Nullable<int> idUmidadeEImpureza;

        /// <summary>
        /// Massa de Mil Sementes Úmido (em gramas)
        /// </summary>
        public System.Nullable<int> PMSUmido
        {
            get { return pmsUmido; }
            set
            {
                if (System.Nullable.Equals(pmsUmido, value)) return;

                pmsUmido = value;
                OnPropertyChanged("PMSUmido");
            }
        }
        System.Nullable<int> pmsUmido;

        /// <summary>
        /// Massa de Mil Sementes Seco (em gramas)
        /// </summary>
        public System.Nullable<int> PMSSeco
        {
            get { return pmsSeco; }
            set
            {
                if (System.Nullable.Equals(pmsSeco, value)) return;

                pmsSeco = value;
                OnPropertyChanged("PMSSeco");
            }
        }
        System.Nullable<int> pmsSeco;

        /// <summary>
        /// True se o produtor declarou que as sementes são para o cultivo de soja Intacta
        /// </summary>
        public bool DeclarouSojaIntacta
        {
            get { return declarouSojaIntacta; }
            set
            {
                if (declarouSojaIntacta == value) return;

                declarouSojaIntacta = value;
                OnPropertyChanged("DeclarouSojaIntacta");
            }
        }
        bool declarouSojaIntacta;

        /// <summary>
        /// Número do teste laboratorial da Soja Intacta
        /// </summary>
        public string NumeroTesteSojaIntacta
        {
            get { return numeroTesteSojaIntacta; }
            set
            {
                // Unlike the other string properties, this one uses the == operator, which is also
                // an ordinal comparison for strings.
                if (numeroTesteSojaIntacta == value) return;

                numeroTesteSojaIntacta = value;
                OnPropertyChanged("NumeroTesteSojaIntacta");
            }
        }
        string numeroTesteSojaIntacta;

        /// <summary>
        /// True se o teste de sementes do produtor para soja intacta deu positivo
        /// </summary>
        public bool TesteSojaIntactaPositivo
        {
            get { return testeSojaIntactaPositivo; }
            set
            {
                if (testeSojaIntactaPositivo == value) return;

                testeSojaIntactaPositivo = value;
                OnPropertyChanged("TesteSojaIntactaPositivo");
            }
        }
        bool testeSojaIntactaPositivo;

        #endregion

        #region [ PROPRIEDADES ] DESCONTOS

        /// <summary>
        /// Descontos do romaneio
        /// </summary>
        public List<Desconto> Descontos
        {
            get { return descontos; }
            set
            {
                // Only a reference check is made, so adding or removing items in the same list
                // raises no change notification.
                if (descontos == value) return;

                descontos = value;
                OnPropertyChanged("Descontos");
            }
        }
        List<Desconto> descontos;

        #endregion

        /// <summary>
        /// Movimentos de estoque gerados a partir deste romaneio.
        /// </summary>
        public MovimentoDeEstoqueBO MovimentoDeEstoque
        {
            get
            {
                return movimentoDeEstoque;
            }
            // The setter is private because the movement is assigned only inside Salva, after the
            // old movements have been deleted.
            private set
            {
                if (movimentoDeEstoque == value) return;

                movimentoDeEstoque = value;
                OnPropertyChanged("MovimentoDeEstoque");
            }
        }
        MovimentoDeEstoqueBO movimentoDeEstoque;

        #endregion

        #region [ MÉTODOS ]

        /// <summary>
        /// Salva este romaneio no banco
        /// </summary>
        public void Salva()
        {
            ((GestaoAgricolaRepositorio)repositorio).RomaneiosDeEntrada.SalvaRomaneio(this);
            // Commit the receipt before its discounts are saved, so that a newly inserted receipt
            // already has its database Id when SalvaDescontos links each discount to it through
            // IdRomaneio.
            repositorio.SubmitChanges();

            ((GestaoAgricolaRepositorio)repositorio).RomaneiosDeEntrada.SalvaDescontos(this);
            // Discounts are committed on their own, so a failure in any later step leaves the
            // receipt and its discounts already stored in the database.
            repositorio.SubmitChanges();

            ((GestaoAgricolaRepositorio)repositorio).MovimentosDeEstoque.ExcluiMovimentos("Romaneio", this.Id, false);
            // The movement is built from the current property values, so weights, item and storage
            // location must already be final when Salva is called.
            MovimentoDeEstoque = new MovimentoDeEstoqueFactory().Cria(this);
            ((GestaoAgricolaRepositorio)repositorio).MovimentosDeEstoque.Salva(MovimentoDeEstoque, false);
            // The new movement is committed before the balance check, so the validation sees stock
            // balances that already include this receipt.
            repositorio.SubmitChanges();

            ((GestaoAgricolaRepositorio)repositorio).SaldosDeEstoque.Valida(new List<MovimentoDeEstoqueBO>() { MovimentoDeEstoque });


            // Exclui lançamento contabil
            ((GestaoAgricolaRepositorio)repositorio).LancamentosContabeis.Exclui("Romaneio", this.Id);
            ((GestaoAgricolaRepositorio)repositorio).LancamentosContabeis.Exclui("FreteDeGraos", this.Id);

            // Ixverenção Contábil
            var lancamentosContabeis = new List<LancamentoContabilBO>();

            // The comparison is ordinal and case-sensitive, so only the exact text "LAVOURA"
            // produces the farm produce entry, and a null or differently written origin produces
            // none.
            if (TipoDeOrigem == "LAVOURA") // Se for mercadoria de lavoura incluso ela como despesa da lavoura
            {
                var lancamentoContabil = new LancamentoContabilFactory().CriaLancamentoDeMovimentacaoDeEstoque(this);
                lancamentosContabeis.Add(lancamentoContabil);
            }

            // A freight provision is posted only for a positive net amount. Zero or negative
            // freight, for example when the discount equals or exceeds the gross freight, posts
            // nothing. Any previous freight entry was still deleted above, so lowering the freight
            // to zero removes the old provision.
            if (ValorLiquidoFrete > 0) // Gera o lancamento do frete a pagar
            {
                var lancamentoContabil = new LancamentoContabilFactory().CriaLancamentoDeProvisaoDeFreteAPagar(this);
                lancamentosContabeis.Add(lancamentoContabil);
            }

            ((GestaoAgricolaRepositorio)repositorio).LancamentosContabeis.Salva(lancamentosContabeis);

        }

        #endregion

        /// <summary>
        /// Desconto do romaneio
        /// </summary>
        public class Desconto : BasicBO
        {
            /// <summary>
            /// Id do romaneio de entrada a que pertence este desconto
            /// </summary>
            public int IdRomaneio
            {
                get { return idRomaneio; }
                set
                {
                    if (idRomaneio == value) return;

                    idRomaneio = value;
                    OnPropertyChanged("IdRomaneio");
                }
            }
            int idRomaneio;

            /// <summary>
            /// Id da variavel este desconto se refere
            /// </summary>
            public int IdVariavel
            {
                get { return idVariavel; }
                set
                {
                    if (idVariavel == value) return;

                    idVariavel = value;
                    OnPropertyChanged("IdVariavel");
                }
            }
            int idVariavel;

            /// <summary>
            /// Peso, em quilogramas, usado como base para o cálculo deste desconto 
            /// </summary>
            public int PesoBase
            {
                get { return pesoBase; }
                set
                {
                    if (pesoBase == value) return;

                    pesoBase = value;
                    OnPropertyChanged("PesoBase");
                }
            }
            int pesoBase;

            /// <summary>
            /// Percentagem observada para cálculo da percentagem a descontar
            /// </summary>
            public decimal PercentagemObservada
            {
                get { return percentagemObservada; }
                set
                {
                    if (percentagemObservada.Equals(value)) return;

                    percentagemObservada = value;
                    OnPropertyChanged("PercentagemObservada");
                }
            }
            decimal percentagemObservada;

            /// <summary>
            /// Percentagem a descontar na seca do romaneio
            /// </summary>
            public decimal PercentagemDesconto
            {
                get { return percentagemDesconto; }
                set
                {
                    if (percentagemDesconto.Equals(value)) return;

                    percentagemDesconto = value;
                    OnPropertyChanged("PercentagemDesconto");
                }
            }
            decimal percentagemDesconto;

            /// <summary>
            /// Peso, em quilogramas, a ser descontado do produto
            /// </summary>
            public int PesoDesconto
            {
                get { return pesoDesconto; }
                set
                {
                    if (pesoDesconto == value) return;

                    pesoDesconto = value;
                    OnPropertyChanged("PesoDesconto");
                }
            }
            int pesoDesconto;

            /// <summary>
            /// Tipo de desconto:
            ///     PADRAO
            ///     IMPOSTO
            /// </summary>
            public string Tipo
            {
                get { return tipo; }
                set
                {
                    if (string.Equals(tipo, value, StringComparison.Ordinal)) return;

                    tipo = value;
                    OnPropertyChanged("Tipo");
                }
            }
            string tipo;
        }
    }
}
