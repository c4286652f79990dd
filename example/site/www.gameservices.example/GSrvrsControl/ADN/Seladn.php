<AdNetwork>
  <networkToUse>admob</networkToUse>
  <ShowAdmobAsBackup>YES</ShowAdmobAsBackup>
  <ShowTransactionFailMessage>NO</ShowTransactionFailMessage>
  <showCrossPromo>1</showCrossPromo>
  <crossPromoGameName>Other Game</crossPromoGameName>
  <crossPromoGameBundle>com.example.othergame</crossPromoGameBundle>
  <crossPromoImageName>othergame.png</crossPromoImageName>
</AdNetwork>
