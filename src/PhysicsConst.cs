/// <summary>
/// Compile-time tuning constants for the golf ball simulation: ball size and mass, gravity, air
/// drag, bounce, roll, vegetation, wind, shot control and power-up multipliers. Each one is a
/// const, so C# copies its value into every assembly that reads it; a change takes effect only
/// after those assemblies are rebuilt.
/// </summary>
public static class PhysicsConst
{
    public const int kNumOfEquations = 6;
    public const float kBallRadius = 0.02135f;
    public const float kBallMass = 0.0459f;
    /// <summary>
    /// Standard Earth gravity in m/s², negative so it points down.
    /// </summary>
    public const float kGravity = -9.81f;
    /// <summary>
    /// A separate, weaker gravity value kept apart from kGravity.
    /// </summary>
    public const float kFlightGravity = -5f;
    /// <summary>
    /// Standard sea-level air density in kg/m³.
    /// </summary>
    public const float kAirDensity = 1.225f;
    /// <summary>
    /// Equals π times kBallRadius squared: 3.14159 × 0.02135² ≈ 0.001432. Change it together with
    /// kBallRadius.
    /// </summary>
    public const float kCrossSectionalArea = 0.0014320087f;
    public const float kDragCoefficient = 0.22f;
    public const float kRestitutionCoefficient = 0.78f;
    public const float kFlightTimeScaleMultiplier = 1.05f;
    public const float kBounceTimeScaleMultiplierDrive = 0.75f;
    public const float kBounceTimeScaleMultiplierPutting = 0.75f;
    public const float kRollingTimeScaleMultiplier = 1.1f;
    public const float kFreeFallTimScaleMultiplier = 1.5f;
    public const float kAdjacentPuttDistance = 1f;
    public const float kAdjacentPuttMinForce = 0.5f;
    public const float kSuckBallDistance = 0.2f;
    public const float kSuckBallSpeedMin = 0.2f;
    public const float kMinDistanceToShowGridHelper = 1f;
    public const float kMinDistanceToShowBeam = 4f;
    /// <summary>
    /// Five updates, two more than kNumOfUpdatesBounceIsValid, which is 3.
    /// </summary>
    public const int kNumOfUpdatesBounceShouldExitCollision = 5;
    public const int kNumOfUpdatesBounceIsValid = 3;
    public const float kBounceSpinTransferRatio = 0.95f;
    public const float kBounceSpinAngularMax = 700f;
    public const float kBounceSpinAngleReserved = 10f;
    public const float kBounceSpinAngleReservedDecreaseRatioPerBounce = 0.5f;
    public const float kRollingSpeedMin = 0.1f;
    /// <summary>
    /// Holds kRollingSpeedMin squared, 0.1 × 0.1, with float rounding; keep the two in step.
    /// </summary>
    public const float kRollingSpeedMinSqrt = 0.010000001f;
    public const float kRollingSpinLossRatio = 0.1f;
    public const float kRollingSpinMultiplier = 0.3f;
    public const float kRollingTopSpinEffetiveRatio = 0.01f;
    public const float kRollingBackSpinEffetiveRatio = 0.01f;
    public const float kFreeFallCoefficient = 0.8f;
    public const float kDefaultRotationAngularVelocity = -1f;
    public const float kFlightRotationSpeed = 200f;
    public const float kBounceRotationSpeed = 200f;
    public const float kRollRotationSpeed = 1500f;
    public const float kDelayBeforeFastForwardAvailable = 1.5f;
    public const float kVegetationStrongPenaltyZoneRatio = 0.6f;
    public const float kVegetationStrongLossMin = 0.25f;
    /// <summary>
    /// Strong vegetation loss runs from 0.25 to 0.5, and light loss from 0.05 to 0.25, so the light
    /// maximum equals the strong minimum.
    /// </summary>
    public const float kVegetationStrongLossMax = 0.5f;
    public const float kVegetationStrongDeviation = 20f;
    public const float kVegetationLightLossMin = 0.05f;
    public const float kVegetationLightLossMax = 0.25f;
    public const float kVegetationLightDeviation = 10f;
    public const float kVegetationMinDistance = 8f;
    public const float kDecorationRetreatDistance = 2f;
    public const float kLieSpinFloorAngleMultiplier = 0.5f;
    public const float kLieSpinFloorAngleMin = 1f;
    /// <summary>
    /// Control ratio bounds run from 0.2 to 1, while the spin ratio bounds below run from 0 to 1.
    /// </summary>
    public const float kControlRatioMin = 0.2f;
    public const float kControlRatioMax = 1f;
    public const float kControlSpinAngleMin = 0.5f;
    public const float kControlSpinAngleMax = 10f;
    public const float kSpinRatioMin = 0f;
    public const float kSpinRatioMax = 1f;
    public const float kSpinDistanceDiffRatioMax = 0.02f;
    public const float kSpinDistanceDiffValueMax = 5f;
    public const float kWindMultiplier = 1.4f;
    /// <summary>
    /// Wind bands are light 1–7, medium 8–13 and strong 14–20. They neither overlap nor leave a
    /// whole-number gap.
    /// </summary>
    public const float kWindLightMin = 1f;
    public const float kWindLightMax = 7f;
    public const float kWindMediumMin = 8f;
    public const float kWindMediumMax = 13f;
    public const float kWindStrongMin = 14f;
    public const float kWindStrongMax = 20f;
    /// <summary>
    /// A factor of 1.25 adds a quarter to whatever value it scales.
    /// </summary>
    public const float kPowerShotMultiplier = 1.25f;
    public const float kAirSpinTimeScaleMultiplier = 0.7f;
    public const float kAirSpinDeviationMax = 1f;
    public const float kAirSpinDeviationPerFrame = 0.3f;
    public const float kAirSpinAngularMax = 50f;
    public const float kAirSpinRotateSpeedMax = 2f;
    public const float kLuckyBallMultiplier = 0.2f;
    public const float kHandBrakeTimeScaleMultiplier = 1.5f;
    /// <summary>
    /// Halves bounciness, while the friction multiplier below raises friction twentyfold.
    /// </summary>
    public const float kHandBrakeBouncinessMultiplier = 0.5f;
    public const float kHandBrakeFrictionMultiplier = 20f;
}
