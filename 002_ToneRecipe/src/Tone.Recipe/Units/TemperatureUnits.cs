namespace Tone.Recipe.Units;

public enum TemperatureUnits
{
    /// <summary>
    /// First member, so celcius is value 0 and the default.
    /// </summary>
    celcius,
    fahrenheit
}
