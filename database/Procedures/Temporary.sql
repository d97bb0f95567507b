-- Procedures of the Temporary schema: the rows of uploads kept under a user's token.

CREATE PROCEDURE [Temporary].[DeleteBiddingOfferSupplier]
    @User uniqueidentifier
AS
BEGIN
    DELETE FROM [Temporary].[BiddingOfferSupplier] WHERE Token = @User;
END
GO
