/// <summary>
/// Screen aspect buckets, long side over short side: 18:9 and wider, 16:10, 16:9, 4:3.
/// </summary>
public enum Aspects
{
	_189,
	_1610,
	_169,
	_43
}
