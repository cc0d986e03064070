/// <summary>
/// Holds three public fields for one buff: a ushort effect, a byte round count and a float modulus.
/// </summary>
public class PuzzleBuff
{
	public ushort mEffect;
	public byte mRound;
	public float mModulus;
}
