// Stands in for the TOY SDK (NP account sign-in, billing, push): the customer-service details shown with its help screens.
namespace WELVIVIK
{
using System;
using System.Collections.Generic;

public class NPCSInfo : Dictionary<String, String> {
}
}
