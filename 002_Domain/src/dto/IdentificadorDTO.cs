/*
 * Pairs an integer Id with a TimeStamp byte array, raising notifications through the base class.
 */
namespace Domain.dto
{
    public class IdentificadorDTO : DTOBase
    {
        #region Propriedades

        int id;
        public int Id
        {
            get { return this.id; }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// There is no equality check here. Every assignment raises TimeStamp, even the same array
        /// or null again.
        /// </summary>
        public byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        #endregion

        #region Construtores

        public IdentificadorDTO()
        {
        }

        /// <summary>
        /// Assigns through the setters, so the notifications fire, but no handler can be attached
        /// yet.
        /// </summary>
        public IdentificadorDTO(int id, byte[] timeStamp)
        {
            Id = id;
            TimeStamp = timeStamp;
        }

        #endregion
    }
}
