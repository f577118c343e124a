namespace CALLEMEX
{
    /// <summary>
    /// Input of a power loss model: the loss at full (100 %) mechanical load for a given speed.
    /// </summary>
    public abstract class PowerLossInput
    {
        /// <summary>
        /// The loss at the given speed; sign is its derivative with respect to the speed.
        /// </summary>
        public abstract double HundredPercentOfMechanicalLoss(double speed, out double sign);
    }
}
