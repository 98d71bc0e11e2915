/// <summary>
/// Holds fixed tuning values for spinners: a start speed and a spin multiplier start value. It also
/// holds non-decreasing level lists for main, static and secondary parts and colours. Two parallel
/// 15-entry tables pair an epic condition code with a value to reach. The codes range over 0 to 3,
/// the int range of EpicType's four members.
/// </summary>
public class GameData
{
	public const float START_SPEED = 200f;
	public const float multiplicator_SpinsStartValue = 25f;

	public enum EpicType
	{
		SPINS_ROUND,
		SPINS_TOTAL,
		REACHED_RPM,
		REACH_LEVEL
	}

	public static int[] spinnerMainLevels = new int[15]
	{
		1,
		2,
		5,
		8,
		12,
		16,
		20,
		24,
		27,
		31,
		34,
		36,
		38,
		40,
		46
	};

	public static int[] spinnerStaticLevels = new int[15]
	{
		1,
		3,
		6,
		9,
		13,
		17,
		21,
		25,
		28,
		32,
		35,
		37,
		39,
		42,
		48
	};

	public static int[] spinnerSecondLevels = new int[12]
	{
		1,
		4,
		7,
		10,
		14,
		18,
		22,
		26,
		29,
		33,
		44,
		50
	};

	public static int[] spinnerColorLevels = new int[8]
    {
        1,
        1,
        1,
        5,
        8,
        11,
        15,
        19
    };

	public static int[] epicConditionType = new int[15]
	{
		1,
		0,
		2,
		0,
		1,
		0,
		2,
		3,
		0,
		1,
		2,
		1,
		2,
		0,
		1
	};

	public static int[] epicReachValue = new int[15]
	{
		250,
		100,
		500,
		150,
		2500,
		200,
		650,
		25,
		250,
		4000,
		800,
		7000,
		1000,
		300,
		10000
	};
}
