using System;

sealed class StatusHolder
{
    private static String status;
}
