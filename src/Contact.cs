/*
 * Plain holder for a location's contact description, phone and URL, which Location.ToJson writes
 * out.
 */
using UnityEngine;

public class Contact
{
    public Contact(string description, string phone, string url)
    {
        Description = description;
        Phone = phone;
        Url = url;
    }

    public string Description { get; set; }
    public string Phone { get; set; }

    public string Url { get; set; }
}
