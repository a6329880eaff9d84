using System.Collections.Generic;

namespace Belvovia
{
    public enum SaveLocation { Device, Server }

    public class ConflictComparerModel
    {
        public double serValue;
        public double devValue;
        public string key;

        public ConflictComparerModel(double serValue, double devValue, string key)
        {
            this.serValue = serValue;
            this.devValue = devValue;
            this.key = key;
        }
    }

    public static class ConflictResolver
    {
        /// <summary>
        /// Each model votes for the side holding the greater value; equal values do not vote. The
        /// side with more votes wins and a tie goes to the device.
        /// </summary>
        public static int Resolve(List<ConflictComparerModel> models)
        {
            int server = 0, device = 0;
            foreach (var model in models)
            {
                if (model.serValue > model.devValue) server++;
                else if (model.devValue > model.serValue) device++;
            }
            return (int)(server > device ? SaveLocation.Server : SaveLocation.Device);
        }
    }
}
