// Stand-in for the Unbiased Time plugin: the device clock (there is no clock-cheat guard to bypass here).
using System;

public class UnbiasedTime {
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() => DateTime.Now;
}
