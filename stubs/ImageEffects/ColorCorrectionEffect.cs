// Stand-in for Unity's standard image effects (ColorCorrectionEffect): a colour-ramp camera effect;
// the game only switches it on and off.
public class ColorCorrectionEffect : ImageEffectBase
{
}
