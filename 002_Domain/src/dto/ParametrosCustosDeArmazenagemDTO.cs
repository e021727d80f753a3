/*
 * Collects storage-cost parameters: a shrinkage percentage, a storage rate, a Quinzena range, a
 * product, a reception-cost table and storage locations. Changes are announced through the base
 * type. Valida gathers every failure into one message so the caller sees all problems at once. It
 * then throws a single Exception whose text has one line per problem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.type;

namespace Domain.dto
{
    public class ParametrosCustosDeArmazenagemDTO : DTOBase
    {
        private decimal _percentagemDeQuebraTecnica;
        private decimal _taxaDeArmazenagem;
        private Quinzena _quinzenaInicial;
        private Quinzena _quinzenaFinal;
        private int _idItemDeEstoque;
        private int _idTabelaDeCustosDeRecepcao;
        private List<int> _idsLocaisDeArmazenagem;

        public decimal PercentagemDeQuebraTecnica
        {
            get { return _percentagemDeQuebraTecnica; }
            set
            {
                if (_percentagemDeQuebraTecnica == value) return;
                _percentagemDeQuebraTecnica = value;
                OnPropertyChanged("PercentagemDeQuebraTecnica");
            }
        }

        public decimal TaxaDeArmazenagem
        {
            get { return _taxaDeArmazenagem; }
            set
            {
                if (_taxaDeArmazenagem == value) return;
                _taxaDeArmazenagem = value;
                OnPropertyChanged("TaxaDeArmazenagem");
            }
        }

        public Quinzena QuinzenaInicial
        {
            get { return _quinzenaInicial; }
            set
            {
                if (_quinzenaInicial == value) return;
                _quinzenaInicial = value;
                OnPropertyChanged("QuinzenaInicial");
            }
        }

        public Quinzena QuinzenaFinal
        {
            get { return _quinzenaFinal; }
            set
            {
                if (_quinzenaFinal == value) return;
                _quinzenaFinal = value;
                OnPropertyChanged("QuinzenaFinal");
            }
        }

        public int IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
                if (_idItemDeEstoque == value) return;
                _idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public int IdTabelaDeCustosDeRecepcao
        {
            get { return _idTabelaDeCustosDeRecepcao; }
            set
            {
                if (_idTabelaDeCustosDeRecepcao == value) return;
                _idTabelaDeCustosDeRecepcao = value;
                OnPropertyChanged("IdTabelaDeCustosDeRecepcao");
            }
        }

        public List<int> IdsLocaisDeArmazenagem
        {
            get { return _idsLocaisDeArmazenagem; }
            set
            {
                // This compares list references, not contents. Assigning a different list with the
                // same ids still raises a notice, while adding to the current list raises none.
                if (_idsLocaisDeArmazenagem == value) return;
                _idsLocaisDeArmazenagem = value;
                OnPropertyChanged("IdsLocaisDeArmazenagem");
            }
        }

        /// <summary>
        /// Both Quinzena values and the locations list must be non-null, because each is
        /// dereferenced without a check.
        /// </summary>
        public void Valida()
        {
            var mensagens = new StringBuilder();

            // Each Quinzena validates itself first, so whatever it does on bad input happens
            // before any of the messages below are gathered.
            QuinzenaInicial.Valida();

            QuinzenaFinal.Valida();

            if (this.QuinzenaInicial.MaiorQue(this.QuinzenaFinal))
                mensagens.AppendLine("Quinzena inicial maior que quinzena final!");

            if (this.IdItemDeEstoque == 0)
                mensagens.AppendLine( "Produto não informado!");

            if (this.IdTabelaDeCustosDeRecepcao == 0)
                mensagens.AppendLine( "Tabela de custos de recepção não informada!");

            // Only the upper bound is checked here: 100 passes and 100.5 fails.
            if (this.PercentagemDeQuebraTecnica > 100)
                mensagens.AppendLine( "Percentagem de quebra técnica acima do limite!");

            if (!this.IdsLocaisDeArmazenagem.Any())
                mensagens.AppendLine( "Nenhum local de armazenagem selecionado!");

            // With no failures, the builder stays empty and the method returns normally. With,
            // say, no product and no table, the message holds two lines in the order they were
            // checked.
            if (mensagens.Length > 0)
                throw new Exception(mensagens.ToString());
        }
    }
}
