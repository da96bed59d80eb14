namespace Priderel.Interfaces.Enums
{
	public enum Distribution
	{
        /// <summary>
        /// As a ratio to Standard, Frequent gives 200/100 = 2 and Rare gives 10/100 = 0.1.
        /// </summary>
        Ubiquitous			= 1000,
        Abundant			=  500,
        Frequent			=  200,
        Standard			=  100,     // NB 100 in the queuing logic means 'default' - equal to one
        Infrequent			=   80,
        VeryInfrequent		=   50,
        Unusual				=   20,
        Rare				=   10,
        Rarererest			=    1
	}
}
