sealed class EmptyHolder
{
}
