/*
 * Runs as a console program against the database named by the SinapsisCnx connection string. The
 * repositories write and read through their own code, while the city search goes through
 * IFFCompanyContext and ExpressionDynamic on a connection created for it alone.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Data.SQLServer;
using Galsavel.Sinapsis.Data.SqlServer.Dynamic;
using Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;

// Adds a country, a state and two cities through the repositories, reads them back with the
// repositories' own Get and lists, and queries the cities by name through IFFCompanyContext.
class Program
{
    static void Main()
    {
        var countries = new CountryData<Country<Guid>>();
        var states = new GeographicalStateData<GeographicalState<Guid>, Country<Guid>>();
        var cities = new CityData<City<Guid>, GeographicalState<Guid>, Country<Guid>>();

        // The object that Add returns is kept, not the one passed in, and its CountryID is what
        // the later Get looks up.
        var country = countries.Add(new Country<Guid> { CountryName = "Colombia" });
        // The state is linked to the country that Add returned, and its GeographicalStateID later
        // selects the cities listed.
        var state = states.Add(new GeographicalState<Guid> { GeographicalStateName = "Antioquia", Country = country });
        cities.Add(new City<Guid> { CityName = "Medellin", GeographicalState = state });
        cities.Add(new City<Guid> { CityName = "Envigado", GeographicalState = state });

        Console.WriteLine("Country: " + countries.Get(country.CountryID).CountryName);
        var read = states.Get(state.GeographicalStateID);
        Console.WriteLine("State: " + read.GeographicalStateName + " (" + read.Country.CountryName + ")");
        foreach (var city in cities.GetListByIdOptionTwo(state.GeographicalStateID).Data)
            Console.WriteLine("City of the state: " + city.CityName);

        // A single condition on the CityName field with the value Med; ExpressionDynamic decides
        // how the value is matched.
        var definition = new QueryDefinition
        {
            QueryData = new List<QueryValues> { new QueryValues { Field = "CityName", Value = "Med", Option = QueryOptions.And } }
        };
        // ConfigurationManager.ConnectionStrings returns null for a missing name, so without a
        // SinapsisCnx entry this line throws before the search runs.
        using (var context = new IFFCompanyContext(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)))
        {
            var found = new ExpressionDynamic().ExecuteQuery(definition, context.City);
            Console.WriteLine("Cities named like 'Med': " + found.Total);
            foreach (var city in found.Data)
                Console.WriteLine("  " + city.CityName);
        }
    }
}
