/*
 * Device range checks: values 0 to 5 are valid, and only 0 to 3 are local users.
 */
namespace GameFramework
{
	public static class DeviceExt
	{
		public static bool IsValid(this Device device)
		{
			return (int)device >= 0 && (int)device <= 5;
		}

		public static bool IsLocalUser(this Device device)
		{
			return (int)device >= 0 && (int)device < 4;
		}
	}
}
