/*
 * Serializable record describing one book entry with three plain string fields.
 */
using System;

[Serializable]
public class BookInfo
{
    public string book;
    public string read;
    public string category;
}
