namespace CALLEMEX
{
}
