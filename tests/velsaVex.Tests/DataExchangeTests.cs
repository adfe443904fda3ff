using System;
using System.Data.SQLite;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The connection types of a brand export (the ImportData job is in DispatchTests).</summary>
    public class DataExchangeTests
    {
        #region Connection types of a brand export (TryImportConnectionTypes)

        /// <summary>Collects the connection types of the database into a new exchange, as the export does.</summary>
        static bool ExportConnectionTypes(out DataExchange.DataExchange exchange)
        {
            exchange = new DataExchange.DataExchange();
            var controller = new DataExchangeBaseController { de = exchange };
            using (var db = new IQuoteContext())
                return controller.TryImportConnectionTypes(db);
        }

        static Proprieta ConnectionTypeWithProperty(Guid? unitId)
        {
            using (var db = new IQuoteContext())
            {
                var type = new TipoAllacciamento { Id = Guid.NewGuid(), Codice = "TA" };
                var property = new Proprieta { Id = Guid.NewGuid(), InternalName = "Diametro", Um_Id = unitId };
                db.TipiAllacciamenti.Add(type);
                db.Proprieta.Add(property);
                db.ValoriAmmissibiliProprieta.Add(new ValoreAmmissibileProprieta { Id = Guid.NewGuid(), Proprieta = property });
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { Id = Guid.NewGuid(), TipoAllacciamento = type, Proprieta = property });
                db.SaveChanges();
                return property;
            }
        }

        [Fact]
        public void ConnectionTypeExportCarriesThePropertyWithItsUnitAndOptions()
        {
            TestDatabase.Fresh(true);
            var unit = new UnitaMisura { Id = Guid.NewGuid(), Sigla = "mm", RapportoUnita = 1 };
            using (var db = new IQuoteContext()) { db.UnitaMisura.Add(unit); db.SaveChanges(); }
            Proprieta property = ConnectionTypeWithProperty(unit.Id);

            Assert.True(ExportConnectionTypes(out var exchange));

            Assert.Equal(property.Id, exchange.Proprieta.Lista.Single().Id);
            Assert.Equal(unit.Id, exchange.UnitaMisura.Lista.Single().Id);
            Assert.Equal(property.Id, exchange.ValoreAmmissibileProprieta.Lista.Single().Proprieta_Id);
        }

        [Fact]
        public void ConnectionTypeExportCarriesASharedPropertyOnce()
        {
            TestDatabase.Fresh(true);
            Proprieta property = ConnectionTypeWithProperty(null);
            using (var db = new IQuoteContext())
            {
                var second = new TipoAllacciamento { Id = Guid.NewGuid(), Codice = "TB" };
                db.TipiAllacciamenti.Add(second);
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { Id = Guid.NewGuid(), TipoAllacciamento = second, Proprieta_Id = property.Id });
                db.SaveChanges();
            }

            Assert.True(ExportConnectionTypes(out var exchange));

            Assert.Equal(2, exchange.TipoAllacciamento.Lista.Count);
            Assert.Equal(2, exchange.ProprietaTipoAllacciamento.Lista.Count);
            Assert.Equal(property.Id, exchange.Proprieta.Lista.Single().Id);
        }

        #endregion
    }
}
