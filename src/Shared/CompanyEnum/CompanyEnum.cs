/*
 * Defines two company values, with Kit as zero and EKit as one.
 */
namespace Shared.CompanyEnum
{
    public enum CompanyEnum
    {
        Kit = 0,
        EKit = 1
    }

}
