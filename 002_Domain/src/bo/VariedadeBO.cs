namespace Domain.bo
{
    /// <summary>
    /// A variety of a crop, loaded on demand by LavouraBO.
    /// </summary>
    public class VariedadeBO : BasicBO
    {
        private string _nome;
        public string Nome
        {
            get { return _nome; }
            set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
        }
    }
}
