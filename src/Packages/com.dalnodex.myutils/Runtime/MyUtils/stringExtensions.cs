public static class stringExtensions
{
	// how many times part stands in str
	public static int count(this string str, string part)
	{
		if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(part))
		{
			return 0;
		}
		int found = 0;
		for (int index = str.IndexOf(part); index > -1; index = str.IndexOf(part, index + part.Length))
		{
			found++;
		}
		return found;
	}

	// str without any of part
	public static string remove(this string str, string part)
	{
		return str.Replace(part, string.Empty);
	}
}
