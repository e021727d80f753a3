/*
 * Pairs an origin and a destination herd movement into one transfer. Valida checks both movements,
 * and Salva saves both before recording the transfer through the inherited repositorio and
 * submitting.
 */
namespace Domain.bo
{
    public class TransferenciaDeAnimaisBO : BasicBO
    {
        MovimentoDeRebanhoBO _MovimentoDeOrigem;
        public MovimentoDeRebanhoBO MovimentoDeOrigem
        {
            get { return _MovimentoDeOrigem; }
            set
            {
                // Casting both sides to object forces a reference comparison, which bypasses any
                // == overload that MovimentoDeRebanhoBO may define.
                if ((object)_MovimentoDeOrigem != (object)value)
                {
                    _MovimentoDeOrigem = value;
                    OnPropertyChanged("MovimentoDeOrigem");
                }
            }
        }

        MovimentoDeRebanhoBO _MovimentoDeDestino;
        public MovimentoDeRebanhoBO MovimentoDeDestino
        {
            get { return _MovimentoDeDestino; }
            set
            {
                if ((object)_MovimentoDeDestino != (object)value)
                {
                    _MovimentoDeDestino = value;
                    OnPropertyChanged("MovimentoDeDestino");
                }
            }
        }


        /// <summary>
        /// Both movements must be set before this is called; a null one throws
        /// NullReferenceException.
        /// </summary>
        public void Valida()
        {
            MovimentoDeOrigem.Valida();
            MovimentoDeDestino.Valida();
        }

        public void Salva()
        {
            MovimentoDeOrigem.Salva();
            MovimentoDeDestino.Salva();
            repositorio.TransferenciasDeAnimais.SalvaTransferencia(this);
            repositorio.SubmitChanges();
        }
    }
}
