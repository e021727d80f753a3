/*
 * Base for filters that describe their criteria as string key/value pairs.
 */
using System.Collections.Generic;
 
namespace Domain.dto {
    public abstract class FilterDTO {
        public abstract Dictionary<string, string> Descriptions();
    }
}
