/*
 * Reports the wall-clock milliseconds elapsed since the instance was created; TotalMilliseconds
 * reads DateTime.Now on every access, so successive reads keep growing.
 */
using System;

namespace Domain.service
{
    public class Tracer
    {
        private readonly DateTime horaInicio = DateTime.Now;

        public double TotalMilliseconds
        {
            get { return (DateTime.Now - horaInicio).TotalMilliseconds; }
        }

        public void Write(string text)
        {
        }

        public void WriteElapsedTime(string text)
        {
            var justTime = string.Format("{0}\t {1}", text, TotalMilliseconds);
        }
    }
}
