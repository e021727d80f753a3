/*
 * Holds a device's serial-communication settings (model, port, baud rate, data bits, parity, stop
 * bits and flow control), each as a string property that notifies when it changes. Valida checks
 * each setting against the allowed-value lists in Domain.constants, normalizing the port as it
 * goes, and throws one exception listing every failure. Copia moves the seven settings from one
 * instance to another, and Clona uses it to build an independent copy.
 */
using System;
using System.Linq;
using System.Text;
using RENRAVO.Infra;
using System.Data.Linq.Mapping;
using Domain.constants;

namespace Domain.bo
{
    public class DeterminadorDeUmidadeBO : BusinessObjectBase
    {
        private string _Modelo;
        public string Modelo
        {
            get
            {
                return this._Modelo;
            }
            set
            {
                if (this._Modelo != value)
                {
                    this._Modelo = value;
                    OnPropertyChanged("Modelo");
                }
            }
        }

        private string _Porta;
        public string Porta
        {
            get
            {
                return this._Porta;
            }
            set
            {
                if (this._Porta != value)
                {
                    this._Porta = value;
                    OnPropertyChanged("Porta");
                }
            }
        }

        private string _TaxaDeTransmissao;
        public string TaxaDeTransmissao
        {
            get
            {
                return this._TaxaDeTransmissao;
            }
            set
            {
                if (this._TaxaDeTransmissao != value)
                {
                    this._TaxaDeTransmissao = value;
                    OnPropertyChanged("TaxaDeTransmissao");
                }
            }
        }

        private string _BitsDeDados;
        public string BitsDeDados
        {
            get
            {
                return this._BitsDeDados;
            }
            set
            {
                if (this._BitsDeDados != value)
                {
                    this._BitsDeDados = value;
                    OnPropertyChanged("BitsDeDados");
                }
            }
        }

        private string _Paridade;
        public string Paridade
        {
            get
            {
                return this._Paridade;
            }
            set
            {
                if (this._Paridade != value)
                {
                    this._Paridade = value;
                    OnPropertyChanged("Paridade");
                }
            }
        }

        private string _BitsDeParada;
        public string BitsDeParada
        {
            get
            {
                return this._BitsDeParada;
            }
            set
            {
                if (this._BitsDeParada != value)
                {
                    this._BitsDeParada = value;
                    OnPropertyChanged("BitsDeParada");
                }
            }
        }

        private string _ControleDeFluxo;
        public string ControleDeFluxo
        {
            get
            {
                return this._ControleDeFluxo;
            }
            set
            {
                if (this._ControleDeFluxo != value)
                {
                    this._ControleDeFluxo = value;
                    OnPropertyChanged("ControleDeFluxo");
                }
            }
        }

        public void Valida()
        {
            StringBuilder s = new StringBuilder();
            // A null, empty or whitespace-only model is rejected; no other rule applies to the
            // model.
            if (this.Modelo == null || this.Modelo.Trim().Length == 0)
            {
                s.AppendLine("Modelo não informado!");
            }
            if (this.Porta == null || this.Porta.Trim().Length == 0)
            {
                s.AppendLine("Porta de comunicação não informada!");
            }
            else
            {
                // The port is stored trimmed and upper-cased before it is checked, so " com1 "
                // becomes "COM1" even if the check then fails, and this assignment notifies when
                // the text changes.
                this.Porta = this.Porta.Trim().ToUpper();
                if (!PortasSeriais.Valores.Contains(this.Porta.Trim().ToUpper()))
                {
                    s.AppendLine("Porta de comunicação inválida!");
                }
            }
            // The remaining settings are compared exactly as stored, without trimming or case
            // change, so a value with surrounding spaces fails even when its trimmed form is
            // listed.
            if (!TaxasDeTransmissao.Valores.Contains(this.TaxaDeTransmissao))
            {
                s.AppendLine("Taxa de transmissão (bits por segundo) inválida!");
            }
            // The namespace prefix is needed because inside this class the simple name BitsDeDados
            // binds to the property, not the constants class; the same holds for BitsDeParada
            // below.
            if (!constants.BitsDeDados.Valores.Contains(this.BitsDeDados))
            {
                s.AppendLine("Bits de dados inválidos!");
            }
            if (!Paridades.Valores.Contains(this.Paridade))
            {
                s.AppendLine("Paridade inválida!");
            }
            if (!constants.BitsDeParada.Valores.Contains(this.BitsDeParada))
            {
                s.AppendLine("Bits de parada inválidos!");
            }
            if (!ControlesDeFluxo.Valores.Contains(this.ControleDeFluxo))
            {
                s.AppendLine("Controle de fluxo inválido!");
            }
            // All failures go into one exception whose message has a line per failed rule, in the
            // order checked; with no failures the method returns normally.
            if (s.Length > 0)
            {
                throw new Exception(s.ToString());
            }
        }

        /// <summary>
        /// Copies through the destination's setters, so each changed value notifies on destino; it
        /// never reads this, and a null origem or destino throws at the first line.
        /// </summary>
        public void Copia(DeterminadorDeUmidadeBO origem, DeterminadorDeUmidadeBO destino)
        {
            destino.BitsDeDados = origem.BitsDeDados;
            destino.BitsDeParada = origem.BitsDeParada;
            destino.ControleDeFluxo = origem.ControleDeFluxo;
            destino.Modelo = origem.Modelo;
            destino.Paridade = origem.Paridade;
            destino.Porta = origem.Porta;
            destino.TaxaDeTransmissao = origem.TaxaDeTransmissao;
        }

        /// <summary>
        /// Returns a new instance holding the same seven settings; later assignments to either
        /// object's properties do not affect the other.
        /// </summary>
        public DeterminadorDeUmidadeBO Clona()
        {
            DeterminadorDeUmidadeBO d = new DeterminadorDeUmidadeBO();
            this.Copia(this, d);
            return d;
        }
    }
}
