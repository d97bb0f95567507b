/*
 * Tests CiudadesData, which stores a named row under a geographical state in the same way as
 * CityData, but is covered here only through Add, Get, Update and Delete. The country and states
 * come from the GeographicalStateDataTests helpers. The round trip adds two rows and reads the
 * first with its state and country. It then moves the second to another state under a new name,
 * reads it back and deletes it. A second test expects ApplicationException for an unknown id.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Data.SQLServer;
using System;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests.IFF
{
    [Collection("Database")]
    public class CiudadesDataTests
    {
        static CiudadesData<Ciudades<Guid>, GeographicalState<Guid>, Country<Guid>> Data() => new CiudadesData<Ciudades<Guid>, GeographicalState<Guid>, Country<Guid>>();

        [Fact]
        public void AddGetUpdateAndDelete()
        {
            var country = GeographicalStateDataTests.AddCountry(out var countryName);
            var state = GeographicalStateDataTests.AddState(country, "State " + Guid.NewGuid());
            var other = GeographicalStateDataTests.AddState(country, "Other " + Guid.NewGuid());
            var firstName = "Ciudad " + Guid.NewGuid();
            var first = Data().Add(new Ciudades<Guid> { CiudadesName = firstName, GeographicalState = state });
            var second = Data().Add(new Ciudades<Guid> { CiudadesName = "Ciudad " + Guid.NewGuid(), GeographicalState = state });
            var name = "Renamed " + Guid.NewGuid();
            var data = Data();

            // The first row is read before any change, so added must match what Add wrote,
            // including the country name loaded through the state.
            var added = data.Get(first.CiudadesID);
            // Only the second row is updated and deleted; the first stays as it was added.
            data.Update(new Ciudades<Guid> { CiudadesID = second.CiudadesID, CiudadesName = name, GeographicalState = other });
            var read = data.Get(second.CiudadesID);
            data.Delete(second);

            Assert.Equal(firstName, added.CiudadesName);
            Assert.Equal(state.GeographicalStateID, added.GeographicalState.GeographicalStateID);
            Assert.Equal(countryName, added.GeographicalState.Country.CountryName);
            Assert.Equal(name, read.CiudadesName);
            Assert.Equal(other.GeographicalStateID, read.GeographicalState.GeographicalStateID);
            // The deleted second row reads back as an entity whose id is Guid.Empty.
            Assert.Equal(Guid.Empty, data.Get(second.CiudadesID).CiudadesID);
        }

        [Fact]
        public void UpdateOrDeleteOfAnUnknownIdThrows()
        {
            var unknown = new Ciudades<Guid> { CiudadesID = Guid.NewGuid(), CiudadesName = "none", GeographicalState = new GeographicalState<Guid> { GeographicalStateID = Guid.NewGuid() } };

            Assert.Throws<ApplicationException>(() => Data().Update(unknown));
            Assert.Throws<ApplicationException>(() => Data().Delete(unknown));
        }
    }
}
