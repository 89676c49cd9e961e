using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CsvReaderReadsTableRowsInFileOrderByColumnName()
        {
            List<WeapInfo> rows = CSVReader.LoadCSV<WeapInfo>("Datas/Weap");
            Assert.Equal(8, rows.Count);
            Assert.Equal(0, rows[0].id);
            Assert.Equal(7, rows[7].id);
            // A table that does not exist gives an empty list rather than an exception.
            Assert.Empty(CSVReader.LoadCSV<WeapInfo>("Datas/NoSuchTable"));
        }

        [Fact]
        public void PlayerDataKeepsAValueUnderItsEncryptedKeyAcrossARun()
        {
            TestGame.Start();
            SingletonClass<PlayerData>.Instance.SetData(DataType.Gold, 1234);
            // The value must be stored under a key other than the plain enum name, and must still
            // read back after PlayerPrefs reloads.
            Assert.False(PlayerPrefs.HasKey(DataType.Gold.ToString()));
            PlayerPrefs.Reload();
            Assert.Equal(1234, SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0));
        }

        [Fact]
        public void AWeaponKeyHoldingAPlainZeroIsLockedAndAnyOtherPlainNumberUnlocksLevelOne()
        {
            TestGame.Start();
            var data = SingletonClass<PlayerData>.Instance;
            // Writing 0 must read as locked, while 1 must read as unlocked at level 1.
            data.SetData(DataType.M16, 0);
            Assert.False(data.IsUnLockWeap(DataType.M16));
            data.SetData(DataType.M16, 1);
            Assert.Equal(1, data.GetWeapData(DataType.M16).lvl);
        }
    }
}
