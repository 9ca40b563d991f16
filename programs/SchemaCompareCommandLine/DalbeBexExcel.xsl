<?xml version="1.0" encoding="utf-8"?>
<!-- Written for this build: the Excel report's stylesheet is in no file of the first commit.
     It turns ReportGenerator's XML into an Excel 2003 XML workbook with one row a difference.
     includeidenticals: "true" keeps the identical objects (status equal). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns="urn:schemas-microsoft-com:office:spreadsheet" xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet">
  <xsl:output method="xml" encoding="utf-8" indent="yes"/>
  <xsl:param name="includeidenticals" select="'false'"/>
  <xsl:template match="/comparison">
    <xsl:processing-instruction name="mso-application">progid="Excel.Sheet"</xsl:processing-instruction>
    <Workbook>
      <Worksheet ss:Name="Differences">
        <Table>
          <Row>
            <Cell><Data ss:Type="String">Type</Data></Cell>
            <Cell><Data ss:Type="String"><xsl:value-of select="datasources/datasource[@id='1']/database"/></Data></Cell>
            <Cell><Data ss:Type="String">Status</Data></Cell>
            <Cell><Data ss:Type="String"><xsl:value-of select="datasources/datasource[@id='2']/database"/></Data></Cell>
          </Row>
          <xsl:for-each select="differences/difference[$includeidenticals = 'true' or not(@status = 'equal')]">
            <Row>
              <Cell><Data ss:Type="String"><xsl:value-of select="@objecttype"/></Data></Cell>
              <Cell><Data ss:Type="String"><xsl:value-of select="object[@id='1']"/></Data></Cell>
              <Cell><Data ss:Type="String"><xsl:value-of select="@status"/></Data></Cell>
              <Cell><Data ss:Type="String"><xsl:value-of select="object[@id='2']"/></Data></Cell>
            </Row>
          </xsl:for-each>
        </Table>
      </Worksheet>
    </Workbook>
  </xsl:template>
</xsl:stylesheet>
