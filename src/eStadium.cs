/// <summary>
/// Lists thirty stadiums valued 0 to 29 in declaration order; suffixes such as _C and _W separate
/// two stadiums that share a city name.
/// </summary>
public enum eStadium
{
    Arizona,
    Atlanta,
    Baltimore,
    Boston,
    Chicago_C,
    Cincinnati,
    Cleveland,
    Colorado,
    Chicago_W,
    Detroit,
    Houston,
    KansasCity,
    LosAngeles_A,
    LosAngeles_D,
    Miami,
    Milwaukee,
    Minnesota,
    NewYork_M,
    NewYork_Y,
    Oakland,
    Philadelphia,
    Pittsburgh,
    SanDiego,
    SanFransisco,
    Seattle,
    StLouis,
    TampaBay,
    Texas,
    Toronto,
    Washington
};
